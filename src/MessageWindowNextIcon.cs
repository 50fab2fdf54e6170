/*
 * Animates a "next" marker by alternating two phases driven by frame counts: a spin, then a sprite
 * flip-book, then back to the spin.
 */
using UnityEngine;

public class MessageWindowNextIcon : MonoBehaviour {
	private int state_;
	private int cnt_;
	private tk2dSprite icon_;
	
	void Start () 
	{
		InitRotate();
		InitAnime();
		SetRotate();
	}

	void Update () 
	{
		switch (state_) {
		case 0:
			RunRotate();
			break;
		case 1:
			RunAnime();
			break;
		default:
			break;
		}
	}

	void OnEnable ()
	{
		// Re-enabling restarts the spin phase, with rotation cleared and the first frame shown.
		InitRotate();
		InitAnime();
		ChangeAnime(0);
		SetRotate();
	}
	
	//回転の初期化
	void InitRotate()
	{
		Vector3 rot;
		rot.x = 0;
		rot.y = 0;
		rot.z = 0;
		transform.rotation = Quaternion.Euler(rot);
	}

	void InitAnime()
	{
		icon_ = gameObject.GetComponent<tk2dSprite>();
	}

	//点滅アニメーションの切り替え
	void ChangeAnime(int cnt)
	{
		cnt = 1+cnt;//アニメーションはadv_message_01から
		icon_.spriteId = icon_.Collection.GetSpriteIdByName ("adv_message_0"+cnt);
	}

	//座標回転
	void SetRotate()
	{
		cnt_ = 1;
		state_ = 0;
	}

	void RunRotate()
	{
		cnt_ ++;
		
		// One step every second frame: cnt_ 2 to 48 gives 24 steps of -30 degrees, two full turns,
		// and cnt_ 50 switches to the flip-book.
		if (cnt_ % 2 == 0)
		{
			int rotate = cnt_ / 2;
			if (rotate <= 24)
			{
				Vector3 rot;
				rot.x = 0;
				rot.y = 0;
				rot.z = -30;
				transform.Rotate(rot);
			}
			else
			{
				SetAnime();
			}
		}
	}
	
	void SetAnime()
	{
		cnt_ = 1;
		state_ = 1;
	}
	
	void RunAnime()
	{
		cnt_ ++;
		
		if (cnt_ % 1 == 0)
		{
			// Each sprite lasts three frames. anime 0 to 3 shows sprites 01 to 04, and 4 to 6
			// steps back down to 01. At cnt_ 21, anime reaches 7 and the spin restarts.
			int anime = cnt_ / 3;
			if (anime <= 6)
			{
				//折り返しまで
				if (anime <= 3)
				{
					ChangeAnime(anime);
				}
				//折り返し以降、逆
				else
				{
					ChangeAnime(6-anime);
				}
			}
			else
			{
				SetRotate();
			}
		}
	}
}
