/*
 * Holds an inspector reference to one GameObject and has no behaviour of its own.
 */
using UnityEngine;

public class TestSelectable : MonoBehaviour
{
    public GameObject m_SelectableObject;

}
