using UnityEngine;

public class MaterialHelper{
    public MaterialHelper(){

    }

    /// <summary>
    /// Loaded from a Resources folder on every call; returns null if the asset is missing.
    /// </summary>
    public static Material GetGhostMaterial(){
		return Resources.Load("Materials/ghost_mat") as Material;
	}
}
