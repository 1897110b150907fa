using UnityEngine;

public class RandomColor : MonoBehaviour {
	
	public string filter;
	
	public void Start () {
		
		// Sample container
		SkinnedMeshRenderer[] skinnedRenderers = GetComponentsInChildren<SkinnedMeshRenderer>();
		
		// Randomise the color on the skinned materials
		foreach(SkinnedMeshRenderer smr in skinnedRenderers) {
			
			// Get a random color
			Color newColor = new Color(Random.value, Random.value, Random.value, 1.0f);
			
			// Set colours
			foreach(Material mat in smr.materials) {
				// Only materials whose name contains filter are recoloured, all with this
				// renderer's one colour; materials returns per-renderer copies, so shared assets
				// stay untouched.
				if(mat.name.Contains(filter)) {
					mat.color = newColor;
				}
			}
		}
		
		// Sample container
		MeshRenderer[] meshRenderers = GetComponentsInChildren<MeshRenderer>();
		
		// Randomise the color on the mesh materials
		foreach(MeshRenderer mr in meshRenderers) {
			
			// Get a random color
			Color newColor = new Color(Random.value, Random.value, Random.value, 1.0f);
			
			// Set colours
			foreach(Material mat in mr.materials) {
				if(mat.name.Contains(filter)) {
					mat.color = newColor;
				}
			}
		}
	}
}
