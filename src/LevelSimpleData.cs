/*
 * Serializable level entry pairing a level ID with its data path, ordered by ID.
 */
using UnityEngine;
using System;
[Serializable]
public class LevelSimpleData : IComparable<LevelSimpleData>
{
	public int levelID;
	public string path;

	public LevelSimpleData () { }

	public int CompareTo (LevelSimpleData other)
	{
		return levelID.CompareTo (other.levelID);
	}
}
