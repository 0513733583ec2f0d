/*
 * Holds two prefab references, for summary and record items, assigned in the inspector.
 */
using UnityEngine;


public class ScoreBoardDef : MonoBehaviour
{
	public GameObject SummaryItemPrefab;
	public GameObject RecordItemPrefab;
}
