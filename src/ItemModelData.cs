/*
 * Holds inspector-assigned references to a pivot object, an item object and a ghost item animator.
 */
using UnityEngine;

public class ItemModelData : MonoBehaviour {
	public GameObject m_Pivot;
	public GameObject m_Item;
	public GhostItemModelAnimation m_Animator;
}
