/*
 * On wake, replaces the scene's lightmaps with the assigned textures: non-directional color maps
 * in mode 0, color plus direction maps in mode 1; other modes change nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneLightMapHelper : MonoBehaviour {
	public int LightMode = 0;
	public Texture2D[] LightDirs;
	public Texture2D[] LightLits;
	
	void Awake()
	{
		if(LightMode == 0)
		{
			// With no textures, the existing lightmaps are left untouched.
			if(LightLits.Length == 0)
				return;
			
			LightmapSettings.lightmapsMode = LightmapsMode.NonDirectional;
			List<LightmapData> list = new List<LightmapData>();
			for(int i=0;i<LightLits.Length;++i)
			{
				LightmapData lt = new LightmapData();
				lt.lightmapColor = LightLits[i];
				list.Add(lt);
			}

			
			LightmapSettings.lightmaps = list.ToArray();
		}
		if(LightMode == 1)
		{
			LightmapSettings.lightmapsMode = LightmapsMode.CombinedDirectional;
			List<LightmapData> list = new List<LightmapData>();
			for(int i=0;i<LightLits.Length;++i)
			{
				LightmapData lt = new LightmapData();
				lt.lightmapColor = LightLits[i];
				// Direction textures are paired by index with the color textures.
				lt.lightmapDir = LightDirs[i];
				list.Add(lt);
			}
			
			LightmapSettings.lightmaps = list.ToArray();
		}
	}
}
