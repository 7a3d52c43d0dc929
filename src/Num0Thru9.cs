/*
 * Shows one digit by keeping a single entry of Nums active. The first SetNum runs setup itself if
 * Awake hasn't yet, and values outside the array are ignored.
 */
using UnityEngine;
public class Num0Thru9:MonoBehaviour {
	public GameObject[] Nums;
	public int Last_Num;
	bool AWAKE;
	void Awake(){
		if(AWAKE)return;
		DoSetup();
	}
	void DoSetup(){
		AWAKE = true;
		Last_Num = 0;
		foreach(GameObject digit in Nums){
			if(digit.activeSelf)digit.SetActive(false);
		}
	}
	public void SetNum(int num){
		if(!AWAKE)DoSetup();
		if(num>=Nums.Length || num<0)return;
		Nums[Last_Num].SetActive(false);
		Nums[num].SetActive(true); 
		Last_Num = num;
	}
}
