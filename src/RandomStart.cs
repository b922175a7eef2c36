/*
 * Activates one of four city tile objects at random when this object wakes.
 */
using UnityEngine;

public class RandomStart : MonoBehaviour 
{
	public GameObject cityTile01;
	public GameObject cityTile02;
	public GameObject cityTile03;
	public GameObject cityTile04;
	
	void Awake () {
		// Integer Random.Range excludes its max, so tileNumber is 1 to 4.
		int tileNumber = Random.Range (1,5);

		switch(tileNumber)
		{
			case 1:
            	cityTile01.SetActive (true);
			break;
			case 2:
				cityTile02.SetActive (true);
			break;
			case 3: 
				cityTile03.SetActive (true);
			break;
			case 4: 
				cityTile04.SetActive (true);
			break;
		}
		
	}
}
