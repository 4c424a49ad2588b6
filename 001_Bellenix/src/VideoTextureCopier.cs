/*
 * Every frame, while the display's media player is playing, points a raw image at the display's
 * current texture so both show the same video.
 */
using UnityEngine;
using UnityEngine.UI;



using RenderHeads.Media.AVProVideo;


public class VideoTextureCopier : MonoBehaviour
{
    public RawImage imgRaw;
    public DisplayUGUI displayUGUI;

    void Start()
    {
        InitializeTexture();
    }

    void Update()
    {
        CopyTextureToImage();
    }

    public void InitializeTexture()
    {
    }

    public void CopyTextureToImage()
    {
        // When paused or stopped, the image keeps whatever texture it was last given.
        if (!displayUGUI._mediaPlayer.Control.IsPlaying())
            return;

        if (displayUGUI.mainTexture != null)
        {
            imgRaw.texture = displayUGUI.mainTexture;
        }
    }
}
