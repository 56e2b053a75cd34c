/*
 * One of the three slider slots: it holds the slide it shows and loads that slide's file with WWW
 * into a sprite, showing a spinner meanwhile. SetSLide reuses a sprite already cached on the slide
 * and otherwise loads after a delay. SetSlideAlsoToOtherImages loads one file and hands the same
 * sprite to extra slots, for when there are fewer slides than slots.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SuperSliderImage : MonoBehaviour
{
    public SuperSliderSlide slide;
    public Image image;
    public Image spinner;

    public void SetSLide(SuperSliderSlide newSlide, float delay = 0.7f)
    {
        // The same slide again does nothing; a new slide cancels any pending delayed load so a
        // quick swipe does not load slides already passed.
        if (newSlide != slide)
        {
            CancelInvoke("LoadImage");
            slide = newSlide; // save new reference

            // load image
            if (slide.sprite == null)
            {
                // Delayed with Invoke so a later SetSLide can cancel it; the default delay is 0.7
                // seconds.
                Invoke("LoadImage", delay);
            }
            else
            {
                image.sprite = slide.sprite; // bring sprite reference from slides array
            }
        }
    }

    public void SetSlideAlsoToOtherImages(SuperSliderSlide slide, float delay, SuperSliderImage[] otherImages)
    {
        this.slide = slide;

        image.gameObject.SetActive(false);
        spinner.gameObject.SetActive(true);

        foreach (var otherImage in otherImages)
        {
            otherImage.slide = slide;
            otherImage.image.gameObject.SetActive(false);
            otherImage.spinner.gameObject.SetActive(true);
        }

        StartCoroutine(LoadImageAndCreateSpriteAlsoForOtherImages(delay, otherImages));
    }


    void LoadImage()
    {
        image.gameObject.SetActive(false);
        spinner.gameObject.SetActive(true);

        StartCoroutine(LoadImageAndCreateSprite());
    }


    IEnumerator LoadImageAndCreateSprite()
    {
        // Captured because slide can change while the file loads; the sprite is still cached on
        // the slide it was loaded for, but shown only if this slot still shows that slide.
        SuperSliderSlide loadingSlide = slide;
        WWW www = new WWW("file:///" + loadingSlide.filePath);
        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            Texture2D texture = www.texture;
            // Compressed at normal rather than high quality to lower memory use.
            texture.Compress(false);

            Sprite spr = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(.5f, .5f), 150);

            if (spr != null)
            {
                if (loadingSlide == slide) image.sprite = spr;
                loadingSlide.sprite = spr;
            }
        }
        else
        {
            Debug.LogError(www.error);
        }

        image.gameObject.SetActive(true);
        spinner.gameObject.SetActive(false);

        // Clear WWW
        www.Dispose();
    }

    IEnumerator LoadImageAndCreateSpriteAlsoForOtherImages(float delay, SuperSliderImage[] otherImages)
    {
        WWW www = new WWW("file:///" + slide.filePath);
        yield return www;

        // The delay is waited after the file has loaded, not before the load.
        yield return new WaitForSeconds(delay);

        if (string.IsNullOrEmpty(www.error))
        {
            Texture2D texture = www.texture;

            Sprite spr = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(.5f, .5f), 150);

            if (spr != null)
            {
                image.sprite = spr;
                slide.sprite = spr;

                foreach (var otherImage in otherImages)
                {
                    otherImage.image.sprite = spr;
                }

            }
        }
        else
        {
            Debug.LogError(www.error);
        }

        image.gameObject.SetActive(true);
        spinner.gameObject.SetActive(false);

        foreach (var otherImage in otherImages)
        {
            otherImage.image.gameObject.SetActive(true);
            otherImage.spinner.gameObject.SetActive(false);
        }

        // Clear WWW
        www.Dispose();
    }
}
