using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class ImageLoader : MonoBehaviour {
	public ImageLoader () {

	}
	
	public static ImageLoader sharedLoader () {
		return AppDelegate.current.GetComponent<ImageLoader>();
	}

    public void startLoading(string urlStr, Action<WWW> completion, Action downfail, bool isJpg) {
		string filePath = CommonInfo.imageCachePath() + Utils.md5Encrypt(urlStr);
        if (!File.Exists(filePath)) {
			StartCoroutine(downLoadImage(urlStr, completion, downfail, isJpg));
		} else {
			StartCoroutine(loadLocalImage(urlStr, completion, downfail));
		}
	}
	
	IEnumerator downLoadImage(string urlStr, Action<WWW> completion, Action fail, bool isjpg) {
		WWW image = new WWW(urlStr);
		yield return image;
		string filePath = CommonInfo.imageCachePath() + Utils.md5Encrypt(urlStr);
		if (image.isDone && string.IsNullOrEmpty(image.error)) {
			byte[] bytes;
			if (isjpg) {
				// The texture is re-encoded rather than saved as the raw response bytes, so isjpg
				// decides the cached format.
				bytes = image.texture.EncodeToJPG();
			} else {
				bytes = image.texture.EncodeToPNG();
			}
			File.WriteAllBytes(filePath, bytes);
			completion(image);
		} else {
			if (fail != null) {
				fail();
			}
		}
	}

	public IEnumerator loadLocalImage(string urlStr, Action<WWW> completion, Action fail) {
		string filePath = "file:///" + CommonInfo.imageCachePath() + Utils.md5Encrypt(urlStr);
		WWW image = new WWW(filePath);
		yield return image;
		if (image.isDone && string.IsNullOrEmpty(image.error)) {
			completion(image);
		} else {
			if (fail != null) {
				fail();
			}
		}
	}

	public void saveImageToLocal(Texture2D texture, string name) {
		// Uses the same hash naming as startLoading, so saving under an image's URL makes later
		// loads of that URL read this JPG from the cache.
		string filePath = CommonInfo.imageCachePath() + Utils.md5Encrypt(name);
		if (File.Exists(filePath)) {
			File.Delete(filePath);
		}
		byte[] bytes = texture.EncodeToJPG();
		File.WriteAllBytes(filePath, bytes);
	}
}
