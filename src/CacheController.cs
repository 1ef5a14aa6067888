/*
 * Downloads an image with WWW, re-encodes the received texture as JPG or PNG according to the
 * given extension, and writes the bytes to a file, each download running as a coroutine on this
 * component.
 */
using System.IO;
using System.Collections;
using UnityEngine;
using LitJson;
using com.ootii.Messages;
using Ucss;


public class CacheController : MonoBehaviour {

	public void saveImage(string url, string filePath, string fileType){
		if(fileType == ".jpg" || fileType == ".jpeg"){
			StartCoroutine(saveJPG(url, filePath));
		}
		else if(fileType == ".png"){
			StartCoroutine(savePNG(url, filePath));
		}
		
	}

	private IEnumerator saveJPG(string url, string path) {
		WWW www = new WWW(url);
		yield return www;
		byte[] image = www.texture.EncodeToJPG();
		File.WriteAllBytes(path, image);
	}


	private IEnumerator savePNG(string url, string path) {
		WWW www = new WWW(url);
		yield return www;
		byte[] image = www.texture.EncodeToPNG();
		File.WriteAllBytes(path, image);
	}

}
