/*
 * Collectible picked up by any collider tagged Player. A pickup plays a shared collect sound, adds
 * one to GameHandler's coins and to a lifetime total kept through SaveHandler, spawns a plus-one
 * effect just above the gem, and destroys the gem.
 */
using UnityEngine;

public class Gem : MonoBehaviour
{
  public GameObject plusOnePrefab;
  /// <summary>
  /// Save key for the lifetime gem count. Changing it leaves counts saved under the old key unread.
  /// </summary>
  private const string TOTAL_GEM_AMOUNT_COLLECTED_KEY = "tOtlGmAmtClcted204";
  private static AudioClip CollectAudioClip;
  private Sound collectSound;

  public static int TotalGemAmountCollected
  {
    get
    {
      return SaveHandler.ReadInt("tOtlGmAmtClcted204", 0);
    }
    set
    {
      SaveHandler.WriteInt("tOtlGmAmtClcted204", value);
    }
  }

  private void OnTriggerEnter(Collider collider)
  {
    if (!(((Component) collider).gameObject.tag == "Player"))
      return;
    this.collectSound.Volume = 0.22f;
    this.collectSound.Play();
    ++GameHandler.instance.coins;
    // The property getter and setter run, so each pickup does one save read and one save write.
    ++Gem.TotalGemAmountCollected;
    UnityEngine.Object.Instantiate((UnityEngine.Object) this.plusOnePrefab, this.transform.position + new Vector3(0.0f, 0.25f, 0.0f), Quaternion.identity);
    UnityEngine.Object.Destroy((UnityEngine.Object) this.gameObject);
  }

  private void Start()
  {
    // The clip is loaded once and cached in a static field shared by every gem.
    if ((UnityEngine.Object) Gem.CollectAudioClip == (UnityEngine.Object) null)
      Gem.CollectAudioClip = Resources.Load<AudioClip>("Sounds/CollectCoin");
    this.collectSound = Sound.Create(new AudioClip[1]{ Gem.CollectAudioClip });
  }
}
