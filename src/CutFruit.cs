/*
 * Animates a cut fruit as two halves that spread apart and then converge on the play layer's
 * target, while cycling one sprite sequence on both halves. PlayMove places the object, spins the
 * armature to a random angle and starts two tween chains. Only the fruit1 chain finishes the work:
 * it plays the particle effect and sound or destroys the object, then calls AnimScaleY with the
 * cell index. Update swaps both halves' sprites every 0.04 s using img1 and img2, which Start
 * fills, so a non-empty spriteList needs Start to have run first.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using DragonBones;

public class CutFruit : MonoBehaviour
{
	public UnityEngine.Transform fruit1;
    public UnityEngine.Transform fruit2;

    private Image img1;
    private Image img2;
    /// <summary>
    /// spriteId is the next sprite to show; it can pass the end of spriteList before Update wraps
    /// or clamps it.
    /// </summary>
    public Sprite[] spriteList; int spriteId;
    float curTime; public bool isLoop;

    DG.Tweening.Sequence tipSeq;    //提示tip时间段动画
    public UnityArmatureComponent dragon;

    public ParticleSystem effect1;



    // Start is called before the first frame update
    void Start()
    {
        img1 = fruit1.GetComponent<Image>();
        img2 = fruit2.GetComponent<Image>();
    }



    
    /// <summary>
    /// 水果移动动画(pos为动画开始位置) index-目标格子Index
    /// </summary>
    /// <param name="pos"></param>
    public void PlayMove(Vector3 pos,int index)
    {
        transform.position = pos;
        fruit1.gameObject.SetActive(true);
        // Integer Random.Range excludes its upper bound, so the angle is 0 to 360 degrees.
        dragon.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, Random.Range(0, 361)));
        // Read once here, so both halves fly to where the target stood when the move began.
        Vector3 targetPos = LayerPlay.getInstance().target.position;


        dragon.animation.Play("newAnimation", 1);
        
        ////////////////// fruit1 /////////////**
        fruit1.transform.DOLocalRotate(new Vector3(0,0,130), 0.25f);
        fruit1.transform.DOLocalMove(new Vector3(-150,-50,0) , 0.35f).SetEase(Ease.Linear).OnComplete(() =>
        {
            // Measured from fruit1's world position after the first move, so moving by it lands on
            // the target; from (100,0,0) to target (300,200,0) the move is (200,200,0).
            Vector3 move = new Vector3(targetPos.x - fruit1.position.x,targetPos.y - fruit1.position.y,targetPos.z - fruit1.position.z);
            fruit1.transform.DOBlendableMoveBy(move,0.2f).SetEase(Ease.Linear).OnComplete(() =>  {

                fruit1.gameObject.SetActive(false);

                // Without effect1 the object is destroyed at once; with it, the object lives 0.6 s
                // more so the particles can play. AnimScaleY runs with index in both cases.
                if (effect1 != null)
                {
                    fruit1.gameObject.SetActive(false);
                    effect1.transform.position = LayerPlay.getInstance().target.position;
                    AudioSourceManager.getInstance().PlayAudio("ev_coctail_tiles_grid_appear", 1, false);
                    effect1.Play();

                    Invoke("destoryGo",0.6f);   
                }
                else
                {
                    Destroy(this.gameObject);   //销毁预设
                }
                 //Y轴方向放大镜头
                LayerPlay.getInstance().AnimScaleY(index);
            });
        });
        
        // fruit2's rotation runs 1 s while its moves take 0.55 s in total; this chain only hides
        // fruit2 and never destroys the object.
        fruit2.transform.DOLocalRotate(new Vector3(0,0,-160), 1f);
        fruit2.transform.DOLocalMove(new Vector3(150, -50, 0), 0.35f).SetEase(Ease.Linear).OnComplete(() =>
        {
            Vector3 move = new Vector3(targetPos.x - fruit2.position.x,targetPos.y - fruit2.position.y,targetPos.z - fruit2.position.z);
            fruit2.transform.DOBlendableMoveBy(move,0.2f).SetEase(Ease.Linear).OnComplete(() =>  {
                fruit2.gameObject.SetActive(false);
            });
        });

    }

    void destoryGo()
    {
        Destroy(this.gameObject);
    }



    private float perTime = 0.04f;
    private bool keepLoop = true;
    void Update()
    {
        if (spriteList.Length == 0 || !keepLoop || gameObject == null) { return; }
        curTime += Time.deltaTime;
        // With 3 sprites and isLoop false, ids 0, 1 and 2 show; then id 3 is clamped to 2, shown
        // once more, and keepLoop turns false so Update stops.
        if (curTime > perTime)
        {
            // Past the last frame a non-looping animation stops on it, and a looping one starts
            // again from the first frame.
            if (spriteId > spriteList.Length - 1)
            {
                spriteId = isLoop ? 0 : spriteList.Length - 1;

                if (!isLoop)
                {
                    keepLoop = false;
                }
            }

            img1.sprite = spriteList[spriteId];
            img2.sprite = spriteList[spriteId];
            spriteId++;
            // Reset to 0 rather than reduced by perTime, so time beyond 0.04 s is dropped and
            // frames can run a little slower.
            curTime = 0;
        } 

    }
    
}
