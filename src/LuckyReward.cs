/*
 * Shows one prize from the lucky draw (coins, gems or a weapon) and pays it out on a single claim
 * tap. init or initWeapon must run first: it sets the prize type, the amount or weapon name, and
 * the claimIndex that later steers back. onClaimClick then credits the prize once and schedules
 * back. back hides this panel and either reopens the sibling "lucky" panel to wait for a skip, or
 * closes it and calls its loadNext1.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LuckyReward : MonoBehaviour {
	
	public Transform img_coin;
	public Transform img_dia;
	public Transform img_weapon;
	public Text text_count;
	public Transform img_light;

	/// <summary>
	/// Stops the same prize from being paid twice; init and initWeapon reset it for each new prize.
	/// </summary>
	bool claimed = false;
	int count;
	int type;
	string weaponName;

    void Start() {
		// Turns the light -90 degrees every 2 seconds; Incremental looping with -1 keeps adding
		// that turn, so it spins forever at a steady rate.
		img_light.DOLocalRotate(new Vector3(0, 0, -90), 2, RotateMode.FastBeyond360).SetLoops(-1, LoopType.Incremental).SetEase(Ease.Linear);
    }

    /// <summary>
    /// Type 1 shows coins and type 2 shows gems; any other type only stores its values and leaves
    /// the images as they were.
    /// </summary>
    public void init(int index,int type,int count){
		claimIndex = index;
		claimed = false;
		this.count = count;
		this.type = type;
		switch (type) {
		case 1:
			AudioSourceManager.getInstance().PlayAudio ("ev_fortune_reward_coins");
			img_coin.gameObject.SetActive (true);
			img_dia.gameObject.SetActive (false);
			img_weapon.gameObject.SetActive (false);
			text_count.text = "金币x" + count;
			break;
		case 2:
			AudioSourceManager.getInstance().PlayAudio ("ev_fortune_reward_gems");
			img_coin.gameObject.SetActive (false);
			img_dia.gameObject.SetActive (true);
			img_weapon.gameObject.SetActive (false);
			text_count.text = "钻石x" + count;
			break;
		default:
			break;
		}
	}

	public void initWeapon(int index,int type,string name){
		claimIndex = index;
		claimed = false;
		this.type = type;
		weaponName = name;
		// Loads the sprite from Resources under ui/weapon/ plus the name before the switch, so the
		// image is replaced even when type is not 3.
		img_weapon.GetComponent<Image> ().overrideSprite = Resources.Load ("ui/weapon/" + weaponName, typeof(Sprite)) as Sprite;
		img_weapon.GetComponent<Image> ().SetNativeSize ();
		img_weapon.transform.localScale = new Vector3 (1f, 1f, 1f);
		switch (type) {
		case 3:
			AudioSourceManager.getInstance().PlayAudio ("ev_fortune_reward_weapon");
			img_coin.gameObject.SetActive (false);
			img_dia.gameObject.SetActive (false);
			img_weapon.gameObject.SetActive (true);
			break;
		default:
			break;
		}
		// Set outside the switch, so the knife count text appears for any type value.
		text_count.text = "飞刀x1";
	}

	public void onClaimClick(){
        print("点击领取");
        print(claimed);
		if (!claimed) {
            UserDataMgr.getInstance().refreshTask(1, 1);
			claimed = true;
            print(type);
            print("奖励类型");
			switch (type) {
			case 1:
                print("获得金币x"+ count);
				PanelCoin.getInstance ().showTip ("金币x" + count);
				PanelCoin.getInstance ().play (1, count, img_coin.position);
				Invoke ("back", 1.2f);
				break;
			case 2:
				print ("获得钻石x" + count);
				PanelCoin.getInstance ().showTip ("钻石x" + count);
				PanelCoin.getInstance ().play (2, count, img_coin.position);
				Invoke ("back", 1.2f);
				break;
			case 3:
                print("获得飞刀");
                // Marks the weapon owned, saves ownership and stores it as curWeaponName in
                // PlayerPrefs. It leaves after 0.2 s rather than 1.2 s because no coin animation
                // plays here.
                UserDataMgr.getInstance().ownedWeaponDic[weaponName] = 1;
                UserDataMgr.getInstance().refreshTask(0, 1);
                UserDataMgr.getInstance().saveOwnedWeaponeData();
                UserDataMgr.getInstance().getWeaponByName(3, weaponName);
				PlayerPrefs.SetString ("curWeaponName", weaponName);
				Invoke ("back", 0.2f);
				break;
			default:
				break;
			}
		}
	}
	/// <summary>
	/// Set by init and initWeapon. PanelResult sets the lucky panel's own claimIndex to 1 before
	/// opening it.
	/// </summary>
	int claimIndex=1;
	void back(){
		// claimIndex 1 or 2 returns to the lucky panel and calls showSkipWait. Any other value
		// closes that panel, resets its claimIndex to 1 and calls loadNext1.
		if (claimIndex == 1||claimIndex==2) {
			gameObject.SetActive (false);
			transform.parent.Find ("lucky").gameObject.SetActive (true);
			transform.parent.Find ("lucky").GetComponent<Lucky> ().showSkipWait ();
			return;
		} 
		gameObject.SetActive (false);
		transform.parent.Find ("lucky").gameObject.SetActive (false);
		transform.parent.Find ("lucky").GetComponent<Lucky> ().claimIndex = 1;
		transform.parent.Find ("lucky").GetComponent<Lucky> ().loadNext1 ();
	}
}
