/*
 * Serializable record of one design as returned by the server. ApiParser fills it field by field,
 * and AppData's designs container saves it per user.
 */
using UnityEngine;


[System.Serializable]
public class DesignItem
{   
    public string Id; // of the design
    public string IdAlternative; // of the design
    public string FileName;
    public string FileDesc;
    public string FileSize;
    public string Category;
    public string FilePriceCurrency;
    public float FilePriceValue;
    public string UploadedDateTime;
    public float BoxDimensionLength;
    public float BoxDimensionWidth;
    public float BoxDimensionHeight;
    public float BoxDimensionThickness;
    public string FileNote;
    public bool IsParametric;
    public string FacebookPostUrl;
    public string Uri2Thumbview;
    public string Uri2FMBX;
    public int DesignStatus;
    public int Version; 
    
    public string Uri2AndroidAB;
    public string Uri2IosAB;
    public string Uri2PcAB;
    public string Uri2WebAB;

    public string YouTube;
    public bool Favorite = false;

    // Local properties added by the app
    public string LocalUri2Thumbview;
    /// <summary>
    /// ApiParser sets this to the iOS, WebGL or PC bundle URI according to the build platform
    /// symbols, and to the Android one otherwise.
    /// </summary>
    public string UriCurrentPlatformAB;
    public ImageSlide[] SliderResources;
}
