/*
 * Arranges the hidden screenshot scene before GameHandler captures it. The player sits above the
 * origin, the backdrop gets the theme's colours at a square aspect, and the camera moves a random
 * distance to one side and looks at the player. The player turns toward a jittered point near the
 * camera, and the score label shows the run's score.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenshotFakeSceneHandler : MonoBehaviour
{
    public Camera camera;
    public GameObject playerObject;
    
    public BackgroundGradient bgGradient;

    public Text scoreLabel;

    public void Process(Theme theme, int score)
    {
        // The offset moves the camera sideways and raises the player slightly, e.g. 3 shifts the
        // camera by ±3 in x and lifts the player by 0.099.
        float zOffset = Random.Range(1f, 5f);

        playerObject.transform.localPosition = new Vector3 (0f, 1.75f, 0f);
                      
        bgGradient.SetColors(theme.cameraBottomColor, theme.cameraTopColor);
        bgGradient.UpdateScaleWithCustomAspectRatio(1f);

        camera.transform.localPosition += new Vector3 (zOffset * (Random.value < 0.5f ? -1 : 1), 0f, 0f); ;

        // Aim is taken before the camera is raised by 0.8, so the view ends up tilted slightly
        // down past the player.
        camera.transform.LookAt(playerObject.transform.position + new Vector3 (0f, -1f, 0f));

        camera.transform.localPosition += new Vector3 (0f, 0.8f, 0f);
        playerObject.transform.localPosition += new Vector3 (0f, zOffset * 0.033f, 0f);

        playerObject.transform.LookAt(camera.transform.position + new Vector3 (Random.Range(-6f, 6f), Random.Range(1f, 2f), 0f));
        // A quarter turn about the up axis after LookAt, applied to the model's facing.
        playerObject.transform.rotation *= Quaternion.AngleAxis(270, Vector3.up);
            
        scoreLabel.text = score.ToString();
    }
}
