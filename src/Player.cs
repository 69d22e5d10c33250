/*
 * Controls the bouncing player. Awake sets up a Rigidbody, a Scaler parent for the Graphic child
 * and an off-camera Kill hook. Start makes the main camera follow the player and begins an idle
 * bob. On GameHandler's start event gravity turns on and the player dashes down. FixedUpdate ramps
 * horizontal speed toward a cap. Landing on a pillar top scores it and jumps, while a side hit
 * releases the camera. In the tutorial, Update pauses time above each newly reached live pillar
 * until a click dashes.
 */
using System;
using UnityEngine;

public class Player : MonoBehaviour
{
  public bool isAlive = true;
  /// <summary>
  /// Upward y velocity set on each bounce.
  /// </summary>
  private float _jumpStrength = 22f;
  /// <summary>
  /// Downward y velocity set on a dash; the negative value points down.
  /// </summary>
  private float _dashStrength = -60f;
  /// <summary>
  /// Speed starts at 0 and grows at _acceleration per second. The first landing lifts it to at
  /// least this value, and from 9 it takes 3 seconds to reach _maxSpeed.
  /// </summary>
  private float _startSpeed = 9f;
  private float _maxSpeed = 12f;
  private float _acceleration = 1f;
  /// <summary>
  /// Whether the last tutorial raycast found a live pillar. It starts true, so no prompt fires on
  /// the first frame.
  /// </summary>
  private bool _tutorialPreviousHit = true;
  private Sound hitSound;
  private Sound dashSound;
  private Rigidbody rigidbody;
  /// <summary>
  /// Blocks repeat dashes until the next bounce clears it in Jump.
  /// </summary>
  private bool _isDashing;
  private GameObject _scalerObject;
  private GameObject _graphicObject;
  private GoTween _jumpScaleTween;
  private GoTween _jumpRotateTween;
  private GoTween _startIdleTween;
  private float _speed;
  private GoTween _tutorialTween;

  private void Jump()
  {
    if ((UnityEngine.Object) this.rigidbody == (UnityEngine.Object) null)
      return;
    // A bounce ends the dash, so the next click can dash again.
    this._isDashing = false;
    Vector3 velocity = this.rigidbody.velocity;
    velocity.y = this._jumpStrength;
    this.rigidbody.velocity = velocity;
    if (this._jumpScaleTween != null)
      this._jumpScaleTween.destroy();
    // First squashes quickly, then on completion starts an elastic return to scale 1. The field is
    // reassigned, so destroy stops whichever stage is running.
    this._jumpScaleTween = Go.to((object) this._scalerObject.transform, 0.05f, new GoTweenConfig().vector3Prop("localScale", new Vector3(0.6f, 2f, 0.6f), false).onComplete((Action<AbstractGoTween>) (t => this._jumpScaleTween = Go.to((object) this._scalerObject.transform, 2f, new GoTweenConfig().vector3Prop("localScale", new Vector3(1f, 1f, 1f), false).setEaseType(GoEaseType.ElasticOut)))));
    if (this._jumpRotateTween != null)
      this._jumpRotateTween.destroy();
    // Rounds the z angle to the nearest whole turn and targets one turn less. For example, z 350
    // rounds to 360 and the target is 0, while z 10 gives a target of -360.
    float num = (float) Mathf.RoundToInt(this._graphicObject.transform.eulerAngles.z / 360f) * 360f;
    this._jumpRotateTween = Go.to((object) this._graphicObject.transform, 1.7f, new GoTweenConfig().vector3Prop("eulerAngles", new Vector3(0.0f, 0.0f, num - 360f), false).setEaseType(GoEaseType.SineOut));
  }

  private void Dash()
  {
    if (this._isDashing)
      return;
    this._isDashing = true;
    // In the tutorial, a dash restores normal time and hides the prompt, undoing the pause set in
    // Update.
    if (GameHandler.instance.isTutorialRunning)
      Time.timeScale = 1f;
    if (this._tutorialTween != null)
      this._tutorialTween.destroy();
    if (GameHandler.instance.isTutorialRunning)
      GameHandler.instance.tutorialObjectUI.SetActive(false);
    this.dashSound.Volume = 0.45f;
    this.dashSound.Pitch = 1.1f;
    this.dashSound.Play();
    Vector3 velocity = this.rigidbody.velocity;
    velocity.y = this._dashStrength;
    this.rigidbody.velocity = velocity;
    if (this._jumpScaleTween != null)
      this._jumpScaleTween.destroy();
    this._jumpScaleTween = Go.to((object) this._scalerObject.transform, 0.1f, new GoTweenConfig().vector3Prop("localScale", new Vector3(0.6f, 2f, 0.6f), false));
  }

  private void OnCollisionEnter(Collision collision)
  {
    // Uses the first contact's normal. A normal that is mostly up (y above both |x| and |z|)
    // counts as landing on top, so (0.2, 0.9, 0) lands while (-1, 0, 0) is a side hit.
    Vector3 normal = collision.contacts[0].normal;
    if ((double) normal.y > (double) Mathf.Abs(normal.x) && (double) normal.y > (double) Mathf.Abs(normal.z))
    {
      if ((double) this._speed < (double) this._startSpeed)
        this._speed = this._startSpeed;
      Pillar componentInParent = collision.gameObject.GetComponentInParent<Pillar>();
      // Only a live pillar scores and plays the hit sound. Kill then marks it dead, so bouncing on
      // it again only jumps.
      if ((UnityEngine.Object) componentInParent != (UnityEngine.Object) null && componentInParent.isAlive)
      {
        this.hitSound.Volume = 1f;
        this.hitSound.Pitch = UnityEngine.Random.Range(1f, 1.1f);
        this.hitSound.Play();
        GameHandler.instance.OnPlayerHitPillar(componentInParent, this);
        componentInParent.Kill();
      }
      this.Jump();
    }
    else
    {
      // A side hit hands the camera off: it stops following and drifts on at the current speed.
      if (!((UnityEngine.Object) GameHandler.instance.mainCamera.target == (UnityEngine.Object) this.transform))
        return;
      GameHandler.instance.mainCamera.target = (Transform) null;
      GameHandler.instance.mainCamera.velocity = new Vector3(this._speed, 0.0f, 0.0f);
    }
  }

  private void Update()
  {
    if (!GameHandler.instance.isGameStarted)
      return;
    if (GameHandler.instance.isTutorialRunning)
    {
      // Casts down from 2 units above the player and skips hits on the player itself, looking for
      // any live pillar below.
      Ray ray = new Ray(this.transform.position + new Vector3(0.0f, 2f, 0.0f), Vector3.down);
      RaycastHit[] raycastHitArray = Physics.RaycastAll(ray);
      bool flag = false;
      foreach (RaycastHit raycastHit in raycastHitArray)
      {
        if ((UnityEngine.Object) raycastHit.transform != (UnityEngine.Object) this.transform)
        {
          Pillar componentInParent = ((Component) raycastHit.transform).gameObject.GetComponentInParent<Pillar>();
          if ((UnityEngine.Object) componentInParent != (UnityEngine.Object) null && componentInParent.isAlive)
          {
            flag = true;
            break;
          }
        }
      }
      // The prompt and pause start only on the frame a live pillar first appears below, and not
      // mid-dash.
      if (flag && !this._tutorialPreviousHit && !this._isDashing)
      {
        GameHandler.instance.tutorialObjectUI.SetActive(true);
        this._tutorialTween = Go.to((object) this.transform, 0.1f, new GoTweenConfig().addTweenProperty((AbstractTweenProperty) new TimeScaleTweenProperty(0.0f, false)).setUpdateType(GoUpdateType.TimeScaleIndependentUpdate));
      }
      this._tutorialPreviousHit = flag;
    }
    // After the game starts, any left mouse press dashes, in or out of the tutorial.
    if (!Input.GetMouseButtonDown(0))
      return;
    this.Dash();
  }

  private void FixedUpdate()
  {
    // Only x velocity is driven here; y is left to gravity, Jump and Dash.
    if (!GameHandler.instance.isGameStarted || !this.isAlive || !((UnityEngine.Object) this.rigidbody != (UnityEngine.Object) null))
      return;
    if ((double) this._speed < (double) this._maxSpeed)
      this._speed = Mathf.Clamp(this._speed + this._acceleration * Time.deltaTime, 0.0f, this._maxSpeed);
    Vector3 velocity = this.rigidbody.velocity;
    velocity.x = this._speed;
    this.rigidbody.velocity = velocity;
  }

  /// <summary>
  /// The isAlive guard lets the off-camera event end the player only once. The camera hand-off
  /// matches the side-hit path.
  /// </summary>
  private void Kill()
  {
    if (!this.isAlive)
      return;
    this.isAlive = false;
    if ((UnityEngine.Object) GameHandler.instance.mainCamera.target == (UnityEngine.Object) this.transform)
    {
      GameHandler.instance.mainCamera.target = (Transform) null;
      GameHandler.instance.mainCamera.velocity = new Vector3(this._speed, 0.0f, 0.0f);
    }
    GameHandler.instance.OnPlayerDie(this);
    UnityEngine.Object.Destroy((UnityEngine.Object) this.gameObject);
  }

  private void OnGameStart()
  {
    if (this._startIdleTween != null)
      this._startIdleTween.destroy();
    // Gravity stays off until the game starts, so before that only the idle bob moves the player.
    this.rigidbody.useGravity = true;
    this.Dash();
  }

  private void IdleTweenLoop(int direction)
  {
    if (this._startIdleTween != null)
      this._startIdleTween.destroy();
    // Each pass targets (0, 0.4 * direction, 0) over one second. On completion it starts the next
    // pass with the direction flipped, so the bob loops until _startIdleTween is destroyed.
    this._startIdleTween = Go.to((object) this.transform, 1f, new GoTweenConfig().vector3Prop("localPosition", new Vector3(0.0f, 0.4f * (float) direction, 0.0f), true).setEaseType(GoEaseType.SineInOut).onComplete((Action<AbstractGoTween>) (t => this.IdleTweenLoop(direction * -1))));
  }

  private void Awake()
  {
    GameHandler.instance.EventOnGameStart += new System.Action(this.OnGameStart);
    this.rigidbody = this.gameObject.AddComponent<Rigidbody>();
    this.rigidbody.useGravity = false;
    this.rigidbody.interpolation = RigidbodyInterpolation.Interpolate;
    this.rigidbody.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
    // Z position and all rotation are locked, so physics keeps the body in the x-y plane. Visible
    // spin comes from tweening the Graphic child.
    this.rigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
    // Graphic is reparented under a new Scaler, so squash tweens act on Scaler and spin tweens on
    // Graphic.
    this._scalerObject = new GameObject("Scaler");
    this._scalerObject.transform.parent = this.transform;
    this._scalerObject.transform.localPosition = Vector3.zero;
    this._graphicObject = ((Component) this.transform.FindChild("Graphic")).gameObject;
    this._graphicObject.transform.parent = this._scalerObject.transform;
    this._graphicObject.transform.localPosition = Vector3.zero;
    // EventOnExitCamera is wired to Kill, with allowedDelay 0.1 passed to the component.
    VisibleByCameraEvent visibleByCameraEvent = this.gameObject.AddComponent<VisibleByCameraEvent>();
    visibleByCameraEvent.mainCamera = GameHandler.instance.mainCamera.camera;
    visibleByCameraEvent.allowedDelay = 0.1f;
    visibleByCameraEvent.EventOnExitCamera += new System.Action(this.Kill);
  }

  private void Start()
  {
    GameHandler.instance.mainCamera.target = this.transform;
    this.hitSound = Sound.Create(Resources.LoadAll<AudioClip>("Sounds/Steps"));
    this.dashSound = Sound.Create(new AudioClip[1]{ Resources.Load<AudioClip>("Sounds/Dash") });
    this.IdleTweenLoop(1);
  }

  private void OnDestroy()
  {
    // GameHandler may already be gone during teardown, so it is checked before unsubscribing.
    // Every stored tween is destroyed along with the player.
    if ((UnityEngine.Object) GameHandler.instance != (UnityEngine.Object) null)
      GameHandler.instance.EventOnGameStart -= new System.Action(this.OnGameStart);
    if (this._tutorialTween != null)
      this._tutorialTween.destroy();
    if (this._jumpRotateTween != null)
      this._jumpRotateTween.destroy();
    if (this._jumpScaleTween != null)
      this._jumpScaleTween.destroy();
    if (this._startIdleTween == null)
      return;
    this._startIdleTween.destroy();
  }
}
