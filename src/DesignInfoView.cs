/*
 * Info panel for one showroom item. Open stores the item and shows its name, Close hides the
 * panel, and the buttons wired in Start act on the stored item. The AR button hands the item to
 * the AR configuration, which loads the AR scene. The YouTube button opens the item's video, and
 * the slider button fills SuperSlider with the item's downloaded slide images.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DeadMosquito.AndroidGoodies;

public class DesignInfoView : MonoBehaviour
{ 	 
	[HideInInspector] public Text DesignName;
	[HideInInspector] public Image DesignIcon;

	[Header("Structure References")]
	public GameObject InfoPanel;
	[Header("Buttons")]
	public Button OpenSliderButton;
	public Button ArButton;
	public Toggle ViewMeasuresToggle;
	public Button YouTubeButton;
	[Header("Scene References")]
	public Showroom Showroom;
	private SuperSlider SuperSlider;

	private RectTransform contentRectTransform;
	private Item item;
    
	// Use this for initialization
	void Start () {
		OpenSliderButton.onClick.AddListener( ()=> {OpenSlider();} );
		// Passes the opposite of the toggle state to the showroom.
		ViewMeasuresToggle.onValueChanged.AddListener( (bool enable)=> {Showroom.EnableMeasureBox(!enable);} );
		ArButton.onClick.AddListener( ()=> {
			 Showroom.arConfig.ToAr(item);
		});
		YouTubeButton.onClick.AddListener( ()=> {
			 if(!string.IsNullOrEmpty(item.RawData.YouTube))
			 {
			  	AGApps.WatchYoutubeVideo(item.RawData.YouTube);
			 }
		});

		SuperSlider = FindObjectOfType<SuperSlider>();
    }

	public void OpenSlider()
	{
		if(item == null)
			return;
		
		// Slides without a local image path are skipped. Italian uses FileDesc; every other
		// language uses FileDescEn.
		if(item.RawData.SliderResources.Length > 0)
		{
			List<SuperSliderSlide> slides = new List<SuperSliderSlide>();
			foreach(var img in item.RawData.SliderResources)
			{
			   if(!string.IsNullOrEmpty(img.LocaImage))
			   {
				   string desc = img.FileDescEn;
				   if(GlobalPersistent.Settings.LangCode == SystemLanguage.Italian )
				   {
					   desc = img.FileDesc;
				   }
				   slides.Add(new SuperSliderSlide( desc, img.LocaImage ));				 
			   }
			}
			SuperSlider.InitWithSlides(slides);
		}
	}

	public void Open(Item item)
	{
		// The previously stored item stays when null is passed.
		if(item == null)
			return;

		this.item = item;
		DesignName.text = item.ItemName;
		YouTubeButton.gameObject.SetActive(!string.IsNullOrEmpty(item.RawData.YouTube));
		InfoPanel.SetActive(true);
	}

	public void Close()
	{
		InfoPanel.SetActive(false);
	}
}
