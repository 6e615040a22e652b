/*
 * Drives a scripted camera move for trailer capture: Start puts the camera anchor at a fixed
 * position, then tweens its local Z to -2.8 over 45 seconds with ease-in-out.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using DG.Tweening;
using UnityEngine;

public class BigHallCameraForTrailer : MonoBehaviour {
    public Transform cameraPosition;
    public Camera camera2;
    public int pictureCount;
    [HideInInspector]
    public bool PlayFirstAnimation = true;

    private void Start() {
        this.cameraPosition.transform.position = new Vector3(-0.31f, 3.24f, -8.52f);
        base.Invoke("startCameraCinematic", 0f);
    }

    public void ResetCamera() {
        GameCore.instance.mainCameraControl.GetComponent<ProCamera2D>().Reset(true);
    }

    public string ScreenShotName(int width, int height) {
        // The count rises before formatting, so the first name ends in screen_1.png; width and
        // height are not used.
        this.pictureCount++;
        return string.Format("{0}/screenshots/screen_{1}.png", Application.dataPath, this.pictureCount);
    }

    private void LateUpdate() {
    }

    private void startCameraCinematic() {
        this.cameraPosition.DOLocalMoveZ(-2.8f, 45f, false).SetEase(Ease.InOutSine);
    }
}
