using UnityEngine;

public class ChangeLayerSort : MonoBehaviour {
	
	
	public string sortingLayerName;
	public int	sortingOrder;
	
	// Use this for initialization
	void Start () {
		Renderer ren = GetComponent<Renderer>();
		if (ren!=null) {
			ren.sortingLayerName = sortingLayerName;
			ren.sortingOrder = sortingOrder;
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
