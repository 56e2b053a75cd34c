using UnityEngine;

public class MaterialHelper{
    public MaterialHelper(){

    }

    /// <summary>
    /// Loaded from a Resources folder on every call; returns null if the asset is missing.
    /// </summary>
    public static Material GetGhostMaterial(){
		Material ghost_mat = Resources.Load("Materials/ghost_mat") as Material;
		return ghost_mat;
	}
}
