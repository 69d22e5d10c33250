/*
 * Platform the player bounces on. Kill marks it dead once and sets up a BackOut localPosition
 * tween toward (0, -1, 0); OnDestroy stops any tweens still targeting its transform. Gizmos show
 * its start and end points.
 */
using UnityEngine;

public class Pillar : MonoBehaviour
{
  public bool isAlive = true;
  public float length = 1f;
  public int id;
  [System.NonSerialized]
  public int points = 1;

  public void Kill()
  {
    // The isAlive guard makes repeat calls do nothing, so only one sink tween is ever set up.
    if (!this.isAlive)
      return;
    this.isAlive = false;
    Go.to((object) this.transform, 0.2f, new GoTweenConfig().vector3Prop("localPosition", new Vector3(0.0f, -1f, 0.0f), true).setEaseType(GoEaseType.BackOut));
  }

  private void OnDrawGizmos()
  {
    Gizmos.color = (Color) new Color32((byte) 0, (byte) 160, byte.MaxValue, byte.MaxValue);
    Gizmos.DrawSphere(this.transform.position, 0.2f);
    Gizmos.color = Color.red;
    // The red sphere marks the end point, length units along the local x axis.
    Gizmos.DrawSphere(this.transform.position + this.transform.rotation * new Vector3(this.length, 0.0f, 0.0f), 0.2f);
  }

  private void OnDestroy()
  {
    Go.killAllTweensWithTarget((object) this.transform);
  }
}
