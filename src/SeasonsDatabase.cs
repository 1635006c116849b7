/*
 * Asset holding the season data, reached statically through Data once Initialize has registered
 * this instance. Initialize therefore has to run before Data is read.
 */
using System;
using UnityEngine;

public class SeasonsDatabase : ScriptableObject
{
	static SeasonsDatabase instance;

	public SeasonsData data;

	public static SeasonsData Data
	{
		get { return instance.data; }
		private set { instance.data = value; }
	}

	public void Initialize()
	{
		instance = this;
	}
    
    [Serializable]
	public class SeasonsData 
    {
		public LevelLoading.Season[] Seasons;
	}
}
