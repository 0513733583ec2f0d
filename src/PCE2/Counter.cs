/*
 * Value-type int counter with get, set, add, increment and decrement operations; IsEnable reports
 * whether the count is positive. Because it is a struct, each copy counts independently of the
 * original.
 */
using UnityEngine;

namespace PCE2
{
// chekc & count up counter
public struct Counter
{
	private int _count;

///
	public Counter(int count=0)
	{
		_count = count;
	}

	public int Cnt { get { return _count; } set { _count = value; } }

/// interface

	// Cnt
	public int Get()
	{
		return _count;
	}

	// Cnt
	public void Set(int count)
	{
		Cnt = count;
	}
	
	// Cnt = 0
	public void Reset()
	{
		Set(0);
	}

	public void Add(int count)
	{
		Cnt += count;
	}

	// Cnt++
	public void Inc()
	{
		Cnt++;
	}

	// Cnt--
	public void Dec()
	{
		Cnt--;
	}

	// Cnt > 0
	public bool IsEnable()
	{
		return (Cnt > 0);
	}

}

}
