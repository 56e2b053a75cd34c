/*
 * Reduces a vector to its smallest component, either as a float or as a uniform vector.
 */
using UnityEngine;

public static class Vecto3Helper {

	/// <summary>
	/// For example, (2, 0.5, 3) gives (0.5, 0.5, 0.5).
	/// </summary>
	public static Vector3 MinDimensionVector(Vector3 originalVector) {
		float minDimension = MinComponent(originalVector);

		return new Vector3(minDimension,minDimension,minDimension);
	}

	public static float MinComponent(Vector3 originalVector){
		return Mathf.Min( new float[] { originalVector.x, originalVector.y, originalVector.z });
	}

}
