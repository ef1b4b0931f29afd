/*
 * Does the same as HSVBlinkImage for a Text. The hue ping-pongs over blinkDilation seconds per
 * sweep, and Blink(false) puts back the colour the text had at Start.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class HSVBlinkText : MonoBehaviour {
  public float blinkDilation;
  Color startColor;
  float colorHNum = 360;
  Text blinkText;
  bool isBlink;
  float timer;
  void Start(){
    blinkText = GetComponent<Text>();
    startColor = blinkText.color;
  }

  void Update(){
    if(isBlink){
      timer += Time.deltaTime;
      float time = timer * colorHNum / blinkDilation;
      float change = Mathf.PingPong(time, colorHNum);
      blinkText.color = ColorHSV.FromHsv((int)change, startColor.s(), startColor.v());
    }
  }

  public void Blink(bool value){
    isBlink = value;
    if(!value)blinkText.color = startColor;
  }

}
