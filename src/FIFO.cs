/*
 * Exposes a public count field, and its Push and Pop methods have empty bodies.
 */
using UnityEngine;


public class FIFO : MonoBehaviour {

  public int count;

  private void Push() {

  }
  private void Pop() {

  }
}
