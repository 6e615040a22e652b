/*
 * Drives a chase effect in a corridor while the lamps are off. A ghost hand appears, and as the
 * player walks between two anchor transforms, the camera offset and three camera filters blend
 * from their normal values toward distorted ones. Level start switches the effect on, and so does
 * the ghost trigger once the bandage is taken. Using the light switch hides the hand, and Update
 * does the blending each frame. The flags it reads and writes live in the shared Scene13_Savable,
 * which Scene13_GhostLogoic also changes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using Com.LuisPedroFonseca.ProCamera2D;

public class Scene13_GhostHandLogic : MonoBehaviour
{
    public GameObject ghostHand;
    public PlayerTouchTrigger ghostTrigger;

    public Interactable lightSwitchInteractable;
    public Scene13_Savable savable;

    public float minOffset;
    /// <summary>
    /// Camera x offset reached at the far anchor. Past that anchor the hand sits 0.8 of this value
    /// right of its start.
    /// </summary>
    public float maxOffset = 2.38f;

    public Transform offsetMinAnchor;
    public Transform offsetMaxAnchor;
    public ProCamera2D proCamera;
    public Animator fxCameraAnimator;

    public CameraFilterPack_Color_BrightContrastSaturation color_BCS;
    public CameraFilterPack_Blur_Movie blur_movie;
    public CameraFilterPack_Colors_HSV color_HSV;

    public GameObject ghostHandAnchors;

    /// <summary>
    /// Set when the hand is shown. Update blends only while this flag and S13_LampClosed are both
    /// true.
    /// </summary>
    private bool startToChangeOffset = false;

    /// <summary>
    /// The hand's position, captured at the end of Start. It is restored when the player goes back
    /// to or before the near anchor.
    /// </summary>
    private Vector3 ghostHandOriginPos;


    /// <summary>
    /// The ori_ values are the filters' normal settings and the dis_ values are the settings
    /// reached at the far anchor. Update interpolates between the two sets.
    /// </summary>
    [Header("CamFilterPara")]
    public float ori_color_bright = 1.16f;
    public float ori_color_saturation = 1.28f;
    public float ori_color_contrast = 1.16f;

    public float ori_movie_radius;
    public float ori_movie_factor;

    public float ori_HSV_hue;
    public float ori_HSV_saturation = 1;
    public float ori_HSV_value = 1;

    public float dis_color_bright = 6.02f;
    public float dis_color_saturation = 0.86f;
    public float dis_color_contrast = 1.23f;

    public float dis_movie_radius = 171;
    public float dis_movie_factor;

    public float dis_HSV_hue = 180f;
    public float dis_HSV_saturation = 4.1f;
    public float dis_HSV_value = 3.1f;

    public AudioSource ghostHandSound;
    public AudioClip heartBeat;
    public AudioClip bodyFallSound;




    // Start is called before the first frame update
    void Start()
    {
        GameCore.instance.OnLevelStarted.AddListener(delegate ()
        {
            // On a level start with the lamps already off, the hand and its sound come back at
            // once; otherwise the hand stays hidden.
            if (savable.S13_LampClosed.Value == true)
            {
                startToChangeOffset = true;
                ghostHand.SetActive(true);
                ghostHandSound.Play();
            }
            else
            {
                startToChangeOffset = false;
                ghostHand.SetActive(false);
            }
        });

        ghostTrigger.triggerEntered += delegate ()
        {
            if (this.enabled == true)
            {
                if (savable.BandageGot.Value == true)
                {
                    startToChangeOffset = true;
                    ghostHand.SetActive(true);
                    ghostHandSound.Play();
                    GameCore.instance.GameAudio.playBGM(heartBeat, 0, true, 3);
                }
            }
        };

        lightSwitchInteractable.interaction += delegate ()
        {
            if (this.enabled == true)
            {
                // OpenAllLamp in Scene13_GhostLogoic clears S13_LampClosed only one second after
                // the same interaction, so the flag is still true when this handler runs after the
                // lamps were shut.
                if (savable.S13_LampClosed.Value == true)
                {
                    GameCore.instance.GameAudio.stopBGM(0, true, 3);
                    ghostHand.SetActive(false);
                }
            }
        };

        ghostHandOriginPos = ghostHand.transform.position;
    }

    /// <summary>
    /// Stops the heartbeat music started by the ghost trigger, marks the player as killed by the
    /// ghost, and sets the scene 14 light and curtain flags.
    /// </summary>
    public void playerDieEvent()
    {
        GameCore.instance.GameAudio.playOneShot(bodyFallSound, 0.5f);
        GameCore.instance.GameAudio.stopBGM(0, true, 3);
        savable.S14_IsLightOn.Value = true;
        savable.S14_CurtainOpen.Value = true;
        savable.S13_KilledByGhost.Value = true;
    }

    public void startToChase()
    {
        // Moves the hand to the light switch's x over 13 seconds at constant speed. This is called
        // from LampShut3 in Scene13_GhostLogoic, 2.5 seconds after the ghost trigger.
        ghostHand.transform.DOMoveX(lightSwitchInteractable.transform.position.x, 13f).SetEase(Ease.Linear);
    }

    // Update is called once per frame
    void Update()
    {

        // There are three zones along x. Between the anchors the effect blends by position. At or
        // before the near anchor everything is at its normal value. At or past the far anchor
        // everything is at its distorted value.
        if (this.enabled == true && startToChangeOffset == true && savable.S13_LampClosed.Value == true)
        {
            float playerX = GameCore.instance.mainCharacterController.gameObject.transform.position.x;
            if (playerX > offsetMinAnchor.transform.position.x && playerX < offsetMaxAnchor.transform.position.x)
            {
                // The FX camera animator stays off in all three zones; only the final else branch
                // turns it back on.
                fxCameraAnimator.enabled = false;
                float offsetPercent;
                // This is the fraction of the way from the near anchor to the far one. With
                // anchors at x=10 and x=20 and the player at 15, it is 0.5, so offsetX = 2.38 ×
                // 0.5 = 1.19 and brightness lerps to (1.16 + 6.02) / 2 = 3.59. Because of the
                // strict comparisons above, this line never runs when both anchors share an x.
                offsetPercent = (playerX - offsetMinAnchor.position.x) / (offsetMaxAnchor.position.x - offsetMinAnchor.position.x);
                float offsetX = maxOffset * offsetPercent;

                color_BCS.Brightness = Mathf.Lerp(ori_color_bright, dis_color_bright, offsetPercent);
                color_BCS.Saturation = Mathf.Lerp(ori_color_saturation, dis_color_saturation, offsetPercent);
                color_BCS.Contrast = Mathf.Lerp(ori_color_contrast, dis_color_contrast, offsetPercent);

                blur_movie.Radius = Mathf.Lerp(ori_movie_radius, dis_movie_radius, offsetPercent);
                blur_movie.Factor = Mathf.Lerp(ori_movie_factor, dis_movie_factor, offsetPercent);

                color_HSV._HueShift = Mathf.Lerp(ori_HSV_hue, dis_HSV_hue, offsetPercent);
                float HSV_S = Mathf.Lerp(ori_HSV_saturation, dis_HSV_saturation, offsetPercent);
                // Mathf.Lerp clamps t to 0..1, so the result falls between the two end values. It
                // can only be negative when one of those values is set negative.
                if (HSV_S < 0)
                {
                    HSV_S = 0;
                }
                color_HSV._Saturation = HSV_S;
                color_HSV._ValueBrightness = Mathf.Lerp(ori_HSV_value, dis_HSV_value, offsetPercent);

                proCamera.OverallOffset = new Vector2(offsetX, 0);
            }
            else if (playerX <= offsetMinAnchor.position.x)
            {
                proCamera.OverallOffset = new Vector2(0, 0);
                // Only the two outer zones set the hand's position. Between the anchors this code
                // leaves it wherever the chase tween has it.
                ghostHand.transform.position = ghostHandOriginPos;
                color_BCS.Brightness = ori_color_bright;
                color_BCS.Saturation = ori_color_saturation;
                color_BCS.Contrast = ori_color_contrast;
                blur_movie.Radius = ori_movie_radius;
                blur_movie.Factor = ori_movie_factor;
                color_HSV._HueShift = ori_HSV_hue;
                color_HSV._Saturation = ori_HSV_saturation;
                color_HSV._ValueBrightness = ori_HSV_value;
            }
            else
            {
                proCamera.OverallOffset = new Vector2(maxOffset, 0);
                // With the default maxOffset of 2.38, the hand sits 1.904 units right of its
                // start.
                ghostHand.transform.position = ghostHandOriginPos + new Vector3(maxOffset * 0.8f, 0, 0);
                color_BCS.Brightness = dis_color_bright;
                color_BCS.Saturation = dis_color_saturation;
                color_BCS.Contrast = dis_color_contrast;
                blur_movie.Radius = dis_movie_radius;
                blur_movie.Factor = dis_movie_factor;
                color_HSV._HueShift = dis_HSV_hue;
                color_HSV._Saturation = dis_HSV_saturation;
                color_HSV._ValueBrightness = dis_HSV_value;
            }

        }
        else
        {
            // The reset below runs only while neither PrepareToShowGhost nor GhostShown is set.
            // Once the grandmother scare is pending or done, this code leaves the offset and
            // filters as they are.
            fxCameraAnimator.enabled = true;
            //reset CamFilter
            if (savable.PrepareToShowGhost.Value == false && savable.GhostShown.Value == false)
            {
                proCamera.OverallOffset = new Vector2(0, 0);
                color_BCS.Brightness = ori_color_bright;
                color_BCS.Saturation = ori_color_saturation;
                color_BCS.Contrast = ori_color_contrast;
                blur_movie.Radius = ori_movie_radius;
                blur_movie.Factor = ori_movie_factor;
                color_HSV._HueShift = ori_HSV_hue;
                color_HSV._Saturation = ori_HSV_saturation;
                color_HSV._ValueBrightness = ori_HSV_value;
            }
        }
    }
}
