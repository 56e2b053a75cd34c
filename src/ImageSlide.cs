/*
 * Holds one slide's descriptions, ID, handler fields and local paths as serializable strings.
 */
using UnityEngine;

[System.Serializable]
public class ImageSlide {
	public string FileDesc;
	public string FileDescEn;
	public string ID;
	public string HandlerForThumbview;
	public string HandlerForImage;
	public string LocalThumbview;
	public string LocaImage;
}
