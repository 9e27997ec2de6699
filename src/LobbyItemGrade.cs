/*
 * Shows a row of zero to five grade stars.
 */
using UnityEngine;

public class LobbyItemGrade : MonoBehaviour
{
	public UIGrid grid;
	public GameObject[] stars;
	
	public void set(int count){
		
		// Counts outside 0 to 5 hide the whole grade; otherwise the first count stars show (3
		// turns on stars 0 to 2), and the grid re-lays them out.
		if(count < 0 || count > 5){
			gameObject.SetActive(false);
			return;
		}
		
		for(int i = 0; i < stars.Length;i++){
			if(i < count){
				stars[i].SetActive(true);
			}else{
				stars[i].SetActive(false);
			}
		}
		
		grid.Reposition();
	}
}
