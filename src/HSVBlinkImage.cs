/*
 * While blinking, sweeps the image's hue back and forth across 0–360 and keeps the start colour's
 * saturation and value; one sweep lasts blinkDilation seconds. The timer is never reset between
 * blinks. Blink(false) restores the start colour.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class HSVBlinkImage : MonoBehaviour {
  public float blinkDilation;
  Color startColor;
  float colorHNum = 360;
  Image blinkImage;
  bool isBlink;
  float timer;
  void Start(){
    blinkImage = GetComponent<Image>();
    startColor = blinkImage.color;
  }

  void Update(){
    if(isBlink){
      timer += Time.deltaTime;
      float time = timer * colorHNum / blinkDilation;
      float change = Mathf.PingPong(time, colorHNum);
      blinkImage.color = ColorHSV.FromHsv((int)change, startColor.s(), startColor.v());
    }
  }

  public void Blink(bool value){
    isBlink = value;
    if(!value)blinkImage.color = startColor;
  }

}
