/*
 * Moves the camera to follow a target on chosen axes while keeping a fixed offset, and drifts with
 * decaying velocity once the target is cleared. Awake may pick a random preset offset and
 * rotation. LateUpdate then either copies the target's tracked coordinates or applies the stored
 * velocity. Player hands off by nulling target and setting velocity.
 */
using System;
using UnityEngine;

public class GameCamera : MonoBehaviour
{
  [NonSerialized]
  public Camera camera;
  public Transform target;
  [NonSerialized]
  public Vector3 offset = Vector3.zero;
  [NonSerialized]
  public Vector3 velocity = Vector3.zero;
  [NonSerialized]
  public float velocityDamping = -6f;
  public GameCamera.PositionInfo[] offsetPositions;
  public bool trackTargetX = true;
  public bool trackTargetY = true;
  public bool trackTargetZ = true;

  private void LateUpdate()
  {
    if ((UnityEngine.Object) this.target != (UnityEngine.Object) null)
    {
      // Removing the offset gives the base point whose tracked axes are replaced by the target's.
      // Untracked axes keep their current value.
      Vector3 position = this.transform.position - this.offset;
      if (this.trackTargetX)
        position.x = this.target.position.x;
      if (this.trackTargetY)
        position.y = this.target.position.y;
      if (this.trackTargetZ)
        position.z = this.target.position.z;
      Vector3 vector3 = position + this.offset;
      this.transform.position = vector3;
    }
    else
    {
      // Velocity is scaled by exp(velocityDamping * dt). With -6 and dt 0.0167, each frame keeps
      // about 0.905 of it, and below magnitude 0.1 it snaps to zero.
      if ((double) this.velocity.magnitude > 0.100000001490116)
        this.velocity *= Mathf.Exp(this.velocityDamping * Time.deltaTime);
      else
        this.velocity = Vector3.zero;
      this.transform.position += this.velocity * Time.deltaTime;
    }
  }

  private void Awake()
  {
    this.camera = this.GetComponent<Camera>();
    if (this.offsetPositions == null || this.offsetPositions.Length <= 0)
      return;
    // The int overload of Random.Range excludes its upper bound, so the index stays within the
    // array.
    GameCamera.PositionInfo offsetPosition = this.offsetPositions[UnityEngine.Random.Range(0, this.offsetPositions.Length)];
    this.offset = offsetPosition.position;
    this.transform.eulerAngles = offsetPosition.rotation;
    this.transform.position = this.offset;
  }

  [Serializable]
  public class PositionInfo
  {
    public Vector3 rotation;
    public Vector3 position = new Vector3(0.0f, 0.0f, -36f);
  }
}
