/*
 * Each frame, centres this object on the listed sprites' combined bounds and keeps its world scale
 * at half.
 */
using UnityEngine;

public class Bubble : MonoBehaviour {
    public SpriteRenderer[] m_arrAllFrogSpritesButMe;

    // Use this for initialization
    void Awake()
    {

    }

    // Update is called once per frame

    void Update()
    {
        Bounds b = new Bounds(transform.position, new Vector3(0,0,0));
        for (int i = 0; i < m_arrAllFrogSpritesButMe.Length; ++i)
           b.Encapsulate(m_arrAllFrogSpritesButMe[i].bounds);
        Transform oldparentbubble = transform.parent;
        // With no parent, local scale is world scale, so the parent's scale cannot alter it.
        transform.parent = null;
        transform.localScale = new Vector3(0.5f, 0.5f, 1f);
        transform.parent = oldparentbubble;
        transform.position = b.center;
    }
}
