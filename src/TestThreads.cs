/*
 * Runs coroutines started and stopped by name. MainThread loops forever: it logs, then waits while
 * OtherSubThread logs once per frame for ten frames. After five seconds, Start stops MainThread
 * and SubThread by name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TestThreads : MonoBehaviour {

  public TestThreads() {

  }

  IEnumerator Start() {
    StartCoroutine("MainThread");

    yield return new WaitForSeconds(5f);
    Debug.LogWarning("STOP THREAD");
    // Stopping by string affects only coroutines that were started by string, as MainThread was.
    StopCoroutine("MainThread");
    StopCoroutine("SubThread");

  }


  IEnumerator SubThread(string test_data) {
    int i = 0;
    while(i < 10) {
      Debug.Log("SubThread " + i + " " + test_data);
      i++;
      yield return null;
    }

  }

  IEnumerator OtherSubThread() {
    int i = 0;
    while(i < 10) {
      Debug.Log("OtherSubThread " + i);
      i++;
      yield return null;
    }
  }


  IEnumerator MainThread() {
    string test_data = "testdata";
    while(true) {
      Debug.Log("MainThread ");
      yield return StartCoroutine("OtherSubThread");
    }
  }
}
