using UnityEngine;
using System.IO;

//セーブデータの削除を行うクラス。
//パブリッシュ前に削除ボタンを付けてボタンを押すなどして使う。
public class DeletData : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	//セーブデータ削除メソッド
	public void DeleteData(){
		// Deletes only PlayerPrefs.txt in the persistent data folder. A missing file only logs a
		// message.
		string filepath = Application.persistentDataPath + "/PlayerPrefs.txt";
		if (File.Exists (filepath)) {
			File.Delete (filepath);
			Debug.Log ("delete!!");
		} else {
			Debug.Log ("NonFile!!");
		}
	}
}
