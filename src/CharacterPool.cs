/*
 * Keeps pools of reusable GameObjects per model type, instantiated from prefabs and parented under
 * this component. Entries are registered from m_Setting on enable and filled by CreatePool one
 * instance per frame until IsDone. GetInstance hands them out, and a timed coroutine per type,
 * running while the component is enabled, trims them back toward their prepare count.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using CharaMode = PCE2.CharacterModel.CharaMode;
using CharacterModel = PCE2.CharacterModel;

public class CharacterPool : MonoBehaviour
{
	public List<CharacterPoolData> m_Setting = new List<CharacterPoolData>();
	public Dictionary<CharacterModel.ModelList, CharacterPoolData> m_Pool = new Dictionary<CharacterModel.ModelList, CharacterPoolData>();

	public bool IsDone { get; private set; }

	private void OnEnable()
	{
		// Keeps any earlier pool and restarts its release checks; new entries come from m_Setting.
		foreach (var type in m_Pool.Keys.ToArray())
		{
			// Iterates over a copy of the keys so the dictionary can be written inside the loop.
			var poolData = m_Pool[type];
			if (poolData.m_Interval > 0)
			{
				poolData.m_ReleaseCheck = StartCoroutine(_RemoveObjectCheck(poolData.m_Type, poolData.m_PrepareCount, poolData.m_Interval));
				m_Pool[type] = poolData;
			}
		}
		for (int i = 0; i < m_Setting.Count; i++)
		{
			CharacterPoolData data = m_Setting[i];
			//初めてのIDの場合登録
			if (!m_Pool.ContainsKey(data.m_Type))
			{
				if (data.m_Interval > 0)
				{
					data.m_ReleaseCheck = StartCoroutine(_RemoveObjectCheck(data.m_Type, data.m_PrepareCount, data.m_Interval));
				}
				m_Pool.Add(data.m_Type, data);
			}
		}

		// m_Setting is emptied once read, so a second enable keeps the pool registered earlier.
		m_Setting.Clear();
	}
	private void OnDisable()
	{
		foreach (var data in m_Pool.Values)
		{
			if (data.m_ReleaseCheck != null)
			{
				StopCoroutine(data.m_ReleaseCheck);
			}
		}
	}
	public void OnDestroy()
	{
		OnDisable();
		RelasePool();
		m_Pool.Clear();
	}

	//プールの作成
	public void CreatePool()
	{
		IsDone = false;
		StartCoroutine(_CreatePool());
	}
	//プールの解放
	public void RelasePool()
	{
		// Destroys every pooled object, active ones included, but keeps the type entries, so a
		// later CreatePool refills them.
		IsDone = false;
		foreach (var data in m_Pool.Values)
		{
			var list = data.m_Pool;
			foreach (var item in list)
			{
				Destroy(item);
			}
			list.Clear();
		}
	}

	public GameObject GetInstance(CharacterModel.ModelList iType)
	{
		if (!m_Pool.ContainsKey(iType))
		{
			return null;
		}
		var data = m_Pool[iType];
		// Reuses the first inactive object. When all are active, a new one is made only while the
		// pool is below m_MaxCount; otherwise null is returned, as it is for an unregistered type.
		var obj = data.m_Pool.FirstOrDefault((e) => !e.activeSelf);
		if (obj == null && data.m_Pool.Count < data.m_MaxCount)
		{
			obj = Instantiate(data.m_Prefab);
			obj.name = data.m_Prefab.name;
			obj.transform.parent = this.gameObject.transform;
			data.m_Pool.Add(obj);
			return obj;
		}
		return obj;
	}

	public void RemoveObject(CharacterModel.ModelList iType, int iPrepareCount)
	{
		// Expects iType to be registered. Only inactive objects are destroyed, and at most the
		// excess over iPrepareCount: with 10 objects, a prepare count of 4 and only 3 inactive, 3
		// are removed and 7 remain.
		var list = m_Pool[iType].m_Pool;
		if (list.Count > iPrepareCount)
		{
			int counter = list.Count - iPrepareCount;
			foreach (var item in list.ToArray())
			{
				if (counter == 0) break;
				//非アクティブかつデフォルト生成数以上なら削除
				if (!item.activeSelf)
				{
					list.Remove(item);
					Destroy(item);
					counter--;
				}
			}
		}
	}

	IEnumerator _CreatePool()
	{
		foreach (var data in m_Pool.Values)
		{
			for (int i = 0; i < data.m_PrepareCount; i++)
			{
				var obj = Instantiate(data.m_Prefab);
				obj.name = data.m_Prefab.name;
				obj.transform.parent = this.gameObject.transform;
				obj.SetActive(false);
				data.m_Pool.Add(obj);
				// Waits one frame after each instance, so creation is spread over frames; objects
				// start inactive, so GetInstance treats them as free.
				yield return 0;
			}
		}
		IsDone = true;
	}

	IEnumerator _RemoveObjectCheck(CharacterModel.ModelList iType, int iPrepareCount, int iInterval)
	{
		//直接無限ループ、メモリ解放までの時間チェック
		while (true)
		{
			RemoveObject(iType, iPrepareCount);
			yield return new WaitForSeconds(iInterval);
		}
	}
}
