/*
 * Exposes SaveXml so a caller can run MissionGoal.XMLSaveTest.
 */
using UnityEngine;
using XMLScript;


public class XmlScriptTestButton : MonoBehaviour
{
	void Start()
	{}

	void Update()
	{}

	public void SaveXml()
	{
		MissionGoal.XMLSaveTest();
	}
}
