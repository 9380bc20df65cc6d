/*
 * Extends the image viewer so each sprite's video plays when it is shown or activated and stops
 * when it is hidden or deactivated, after the base fade runs.
 */
using UnityEngine;

public class MovieViewer : ImageViewer 
{
    protected override void SwitchSprites(Sprite forShow, Sprite forHide)
    {
        base.SwitchSprites(forShow, forHide);

        forShow.PlayVideo(true);
        forHide.StopVideo();

    }

    protected override void ActivateImage(Sprite image)
    {
        base.ActivateImage(image);
        image.PlayVideo(true);
    }

    protected override void DeactivateImage(Sprite image)
    {
        base.DeactivateImage(image);
        image.StopVideo();
    }


}
