/*
 * Plays a blender sequence for a finished cup. init sets the armature slot image, hides the
 * armature and starts sound and two haptic pulses; 0.6 s later StartMove resets the play layer's
 * count, refreshes the juicer and plays the armature animation once. Update waits for that
 * animation to finish and uses the complete flag so the reward and progression run only once. A
 * nonzero image index grants 20 diamonds, and the layer then shows the result panel or loads the
 * next round. The object destroys itself two seconds later, or at once when disabled.
 */
using UnityEngine;
using DG.Tweening;
using DragonBones;
using UnityEngine.UI;

public class CupDragon : MonoBehaviour
{
    public UnityArmatureComponent dragon;
    bool complete;
    int  index_img;
    

    public void init(int index)
    {
        index_img = index;

        dragon.armature.GetSlot("defalut").displayIndex = index;
        

        dragon.animation.Stop(null);
        dragon.gameObject.SetActive(false);
        AudioSourceManager.getInstance().PlayAudio("ev_blender_blend", 1, false);
        playShock();
        // The second pulse follows the first by 0.14 s; each pulse fires only while the shock
        // setting is 0.
        Invoke("playShock", 0.14f);
        Invoke("StartMove",0.6f);
    }


    void playShock()
    {
        if (UserDataMgr.getInstance().shock == 0)
        {
            SDK.IOSShock1();
        }
    }

    void StartMove()
    {
        if (UserDataMgr.getInstance().shock == 0)
        {
            SDK.IOSShock2();
        }
        
        LayerPlay.getInstance().JuiceAnimScaleY();
        
        LayerPlay.getInstance().count = 0;
        AudioSourceManager.getInstance().PlayAudio("ev_blender_shoot_coctail", 1, false);
        LayerPlay.getInstance().refreshJuicer();
        dragon.gameObject.SetActive(true);
        dragon.animation.Play("newAnimation",1);
        // Cleared only after the animation starts, so Update's completion branch can fire again
        // for this run.
        complete = false;
    }


    void Update()
    {
        if(dragon.animation.isCompleted && !complete)
        {
            complete = true;
            if(index_img != 0)
            {
                PanelCoin.getInstance().showTip("钻石x20");
                PanelCoin.getInstance().play(2, 20, LayerPlay.getInstance().diaNode.transform.position);   //钻石
            }
            
            // Once the layer's playCount reaches the user's playCount, the result panel opens with
            // mode 3; below it, the next round loads instead.
            if (LayerPlay.getInstance().playCount >= UserDataMgr.getInstance().playCount)
            {

                LayerPlay.getInstance().panelResult.gameObject.SetActive(true);

                PanelCoin.getInstance().refreshColorWhite();

                LayerPlay.getInstance().panelResult.GetComponent<PanelResult>().init(3);
            }
            else
            {
                LayerPlay.getInstance().loadNext();
            }

            LayerPlay.getInstance().haveCup = false;
            Invoke("destoryGo",2.0f);
        }
    }

    void destoryGo()
    {
        Destroy(gameObject);  //销毁预设
    }

    /// <summary>
    /// Disabling the object destroys it immediately rather than waiting for the delayed call.
    /// </summary>
    private void OnDisable()
    {
        destoryGo();
    }

}
