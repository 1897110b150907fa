/*
 * Picks the driving surface under a world point from the active terrain's painted texture weights.
 * Awake copies every alphamap layer once. GetSurface finds the layer with the highest weight at
 * the point and maps its index into the surfaces array. It falls back to the default surface when
 * that gives null.
 */
using UnityEngine;

public class TerrainDrivingSurface : DrivingSurface
{
	public DrivingSurfaceConfigPrefab [] surfaces;
	public DrivingSurfaceConfigPrefab defaultSurface;
	
	public Surface DefaultSurface
	{
		get { return defaultSurface != null ? defaultSurface.surface : null; }
	}
	
	/// <summary>
	/// Filled once in Awake and indexed as [z, x, layer], matching the order GetPoint's coordinates
	/// are used in.
	/// </summary>
	private float[,,] alphaMaps;
	
	public void Awake()
	{
		TerrainData terrainData = Terrain.activeTerrain.terrainData;
		alphaMaps = terrainData.GetAlphamaps(0, 0, terrainData.alphamapResolution, terrainData.alphamapResolution);
	}
	
	public override Surface GetSurface(Vector3 point)
	{
		Surface result = GetSurfaceAtPoint(point);
		if(result != null)
		{
			return result;
		}
		else
		{
			return DefaultSurface;
		}
	}
	
	private Surface GetSurfaceAtPoint(Vector3 point)
	{
		int x, z;
		GetPoint(point, out x, out z);
		Surface dominant = DefaultSurface;
		// The strict greater-than keeps the lower layer on ties, and a point whose weights are all
		// zero keeps the default.
		float alphaMax = 0f;
		for(int i = 0; i < alphaMaps.GetLength(2); ++i)
		{
			float alpha = alphaMaps[z, x, i];
			if(alpha > alphaMax)
			{
				if(i < surfaces.Length)
				{
					// A null slot yields null here, which GetSurface then replaces with the
					// default surface.
					dominant = surfaces[i] != null ? surfaces[i].surface : null;
				}
				else
				{
					// Layers beyond the configured array use the default surface.
					dominant = defaultSurface != null ? defaultSurface.surface : null;
				}
				alphaMax = alpha;
			}
		}
		
		return dominant;
	}
	
	private void GetPoint(Vector3 point, out int x, out int z)
	{
		TerrainData terrainData = Terrain.activeTerrain.terrainData;
		int alphaMapResolution = terrainData.alphamapResolution;
		Vector3 localPoint = Terrain.activeTerrain.transform.InverseTransformPoint(point);
		// Example: local x of 75 on a 100-wide terrain at resolution 512 gives 0.75 * 512 = 384.
		// At the far edge, Clamp01 gives 1.0 and 512, which Min caps to 511.
		x = Mathf.Min((int)(Mathf.Clamp01(localPoint.x/terrainData.size.x) * terrainData.alphamapResolution), alphaMapResolution - 1);
		z = Mathf.Min((int)(Mathf.Clamp01(localPoint.z/terrainData.size.z) * terrainData.alphamapResolution), alphaMapResolution - 1);
	}
}
