/*
 * Maintains a static isConnected flag by repeatedly requesting a web address with Unity's WWW
 * class, driven from a single instance that destroys any later duplicate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NetworkHandler : MonoBehaviour {
    public static NetworkHandler Instance { get; private set; }
    public static bool isConnected { get; private set; }

    void Awake() {
        if (Instance == null) {
            Instance = this;
        } else if (Instance != this) {
            Destroy(gameObject);
        }
    }

    void Start() {
        isConnected = false;
        StartCoroutine(CheckConnection("http://www.google.com"));
    }
    
    /// <summary>
    /// Static and endless, so it keeps polling for as long as the object that started it stays
    /// active.
    /// </summary>
    public static IEnumerator CheckConnection(string address = "http://www.google.com") {
        while (true) {
            WWW www = new WWW(address);
            yield return www;
            // Any request error counts as offline. A reachable address is checked again after
            // three minutes, an unreachable one after 15 seconds.
            if (www.error == null) {
                isConnected = true;
            } else {
                isConnected = false;
            }
            www.Dispose();
            if (isConnected) {
                yield return new WaitForSeconds(3 * 60);
            } else {
                yield return new WaitForSeconds(15);
            }
        }
    }
}
