/*
 * Coroutine-based HTTP GET and POST helpers that build a URL from a sub-path and wait on a WWW
 * request. On success they pass the parsed JSON, either untyped JsonData or mapped to T through
 * LitJson, to the success callback; on error they pass the raw WWW to the failure callback. POST
 * bodies are serialized to JSON, encoded as UTF-8 and sent with a JSON content type. The instance
 * is fetched as a component on AppDelegate.current's game object rather than created here, so the
 * coroutines run on that object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using LitJson;

/// <summary>
///    Http manager for get data from server
/// </summary>
public class HttpManager : MonoBehaviour {
    public HttpManager() {
    }

    public static HttpManager sharedManager() {
        return AppDelegate.current.GetComponent<HttpManager>();
    }

    string absoulteUrl(string subUrl) {
        int port;
        string[] subStrs = subUrl.Split('/');
        switch (subStrs[0]) {
            case "map":
                port = 10168;
                break;
            case "game":
            case "user":
            default:
                port = 9090;
                break;
        }
        string str = string.Format("{0}:{1}/{2}", "http://api.example", port, subUrl);
        return str;
    }

    Dictionary<string, string> header() {
        WWWForm form = new WWWForm();
        // Starts from WWWForm's default header set and overrides only Content-Type, so the raw
        // byte body is sent as JSON.
        Dictionary<string, string> headers = form.headers;
        headers["Content-Type"] = "application/json";
        return headers;
    }

    IEnumerator getObject(string urlStr, Action<JsonData> success, Action<WWW> failure) {
        WWW response = new WWW(urlStr);
        // Suspends until the request finishes; when error is non-null the response is only logged
        // and handed on, never parsed.
        yield return response;
        if (response.error != null) {
            Debug.Log("http get failed, error = " + response.error);
            if (failure != null) {
                failure(response);
            }
        } else {
			JsonData json = JsonMapper.ToObject(response.text);
            if (success != null) {
                success(json);
            }
        }
    }

    IEnumerator getObject<T>(string urlStr, Action<T> success, Action<WWW> failure) {
        WWW response = new WWW(urlStr);
        yield return response;
        if (response.error != null) {
            Debug.Log("http get failed, error = " + response.error);
            if (failure != null) {
                failure(response);
            }
        } else {
            T json = JsonMapper.ToObject<T>(response.text);
            if (success != null) {
                success(json);
            }
        }
    }

    IEnumerator postObject(string urlStr, object body, Action<JsonData> success, Action<WWW> failure) {
        string json = JsonMapper.ToJson(body);
        byte[] rawData = System.Text.Encoding.UTF8.GetBytes(json);
        WWW response = new WWW(urlStr, rawData, header());
        yield return response;
        if (response.error != null) {
            // The response text is logged with the error so any body returned alongside the
            // failure is visible.
            Debug.LogFormat("http post failed, error = {0}\n{1}", response.error, response.text);
            if (failure != null) {
                failure(response);
            }
        } else {
            JsonData reply = JsonMapper.ToObject(response.text);
            if (success != null) {
                success(reply);
            }
        }
    }

    IEnumerator postObject<T>(string urlStr, object body, Action<T> success, Action<WWW> failure) {
        string json = JsonMapper.ToJson(body);
        byte[] rawData = System.Text.Encoding.UTF8.GetBytes(json);
        WWW response = new WWW(urlStr, rawData, header());
        yield return response;
        if (response.error != null) {
            Debug.LogFormat("http post failed, error = {0}\n{1}", response.error, response.text);
            if (failure != null) {
                failure(response);
            }
        } else {
            T reply = JsonMapper.ToObject<T>(response.text);
            if (success != null) {
                success(reply);
            }
        }
    }
}
