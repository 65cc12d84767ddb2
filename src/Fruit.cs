/*
 * Runs one fruit item in the play scene, from choosing its kind to being cut. init records the
 * slot data and calls getArrayId, which reads the layout id and slot index to choose one of
 * dataArray[4], [5] or [6] as the fruit kind. loadFruitByName then applies the matching sprite and
 * base scale. Every frame, Update keeps the fruit pinned to its parent's origin, cancels the
 * grandparent's spin, and rescales against a higher ancestor. cutFruit handles a single cut: it
 * updates coins, tasks and counts through the LayerPlay and UserDataMgr singletons, then plays a
 * sound and spawns a cut-fruit prefab. Start must run before playRotate, and init must run before
 * cutFruit, because each fills fields the later call reads.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;


public class Fruit : MonoBehaviour
{
    public int type;
    /// <summary>
    /// Fruit name taken from UserDataMgr.fruitList at the same position as indexF. cutFruit uses it
    /// to build the Resources path of the prefab it spawns.
    /// </summary>
    string iconName;
    /// <summary>
    /// Set to this component's own GameObject in init. It stays null until init runs, and cutFruit
    /// deactivates it.
    /// </summary>
    GameObject icon;
    /// <summary>
    /// Child whose transform the seq and wobble tweens rotate, so the spin animation never touches
    /// the root transform that Update overwrites each frame.
    /// </summary>
    public GameObject iconNode;
    /// <summary>
    /// Receives spriteList[indexF] in loadFruitByName.
    /// </summary>
    public Image iconImg;

    /// <summary>
    /// Reusable spin built in Start. It is kept paused and never auto-killed, so playRotate can
    /// replay it any number of times.
    /// </summary>
    public Sequence seq;
    /// <summary>
    /// The slot-5 wobble that init starts for layout flag 3, so that a later init can stop it.
    /// </summary>
    Tween wobble;
    Tweener tweener;
    /// <summary>
    /// Fruit kind chosen by getArrayId from dataArray[4..6]. It indexes spriteList, and its values
    /// 0 to 6 select the scale, sound and task in the switches below; any other value gets none of
    /// those.
    /// </summary>
    public int indexF;
    /// <summary>
    /// Slot index passed to init; getArrayId also receives it as index.
    /// </summary>
    public int indexA;
    /// <summary>
    /// Indexed by indexF, so it needs at least indexF + 1 entries or loadFruitByName throws.
    /// </summary>
    public Sprite[] spriteList;
    int[] dataArray;
    /// <summary>
    /// Guards cutFruit so a fruit is scored once. init sets it back to true, so a reused fruit can
    /// be cut again.
    /// </summary>
    public bool alive = true;
    // Use this for initialization
    void Start()
    {
        int rNumber = UnityEngine.Random.Range(0, 2);
        // Random.Range with int bounds excludes the upper bound, so st starts as 0 or 1 and
        // becomes -1 or 1 with equal chance. That sign mirrors the whole spin.
        int st = UnityEngine.Random.Range(0, 2);
        if (st == 0) {
            st = -1;
        }
        // The five tweens play back to back. With st = 1 the node turns to local z 120, then -120,
        // 120 and -120 at 0.8 s each, then -360 over 1 s, for 4.2 s in total. FastBeyond360 lets
        // the -360 target be reached as a full extra turn.
        seq = DOTween.Sequence();
        seq.Append(iconNode.transform.DOLocalRotate(new Vector3(0, 0, 120*st), .8f, RotateMode.FastBeyond360).SetEase(Ease.Linear));
        seq.Append(iconNode.transform.DOLocalRotate(new Vector3(0, 0, -120*st), .8f, RotateMode.FastBeyond360).SetEase(Ease.Linear));
        seq.Append(iconNode.transform.DOLocalRotate(new Vector3(0, 0, 120*st), .8f, RotateMode.FastBeyond360).SetEase(Ease.Linear));
        seq.Append(iconNode.transform.DOLocalRotate(new Vector3(0, 0, -120*st), .8f, RotateMode.FastBeyond360).SetEase(Ease.Linear));
        seq.Append(iconNode.transform.DOLocalRotate(new Vector3(0, 0, -360*st), 1, RotateMode.FastBeyond360).SetEase(Ease.Linear));

        // Pausing stops the new sequence from playing at once; it only runs when playRotate
        // restarts it.
        seq.Pause();
        // Without SetAutoKill(false), DOTween would kill the sequence after its first completion,
        // and the Restart in playRotate would have nothing left to replay.
        seq.SetAutoKill(false);
    }

    /// <summary>
    /// Resets the fruit for a slot: it stores the data, re-arms alive, selects kind, sprite and
    /// scale through getArrayId, and then replaces any running wobble. It can be called again on
    /// the same object, as the alive reset and the wobble kill allow.
    /// </summary>
    public void init(int []dataArray, int id, int index){
        this.dataArray = dataArray;
        alive = true;
        icon = gameObject;
        indexA = index;
        // getArrayId reads dataArray[4] to [6] depending on the layout, so the array must be long
        // enough for the entries that layout uses, and each value must be a valid index into both
        // fruitList and spriteList.
        getArrayId(dataArray, id, index);
        // A fruit initialised again first stops the wobble (or its opening turn) of its last init.
        if (wobble != null) {
            wobble.Kill();
        }
        // The wobble applies only when dataArray[2] is 3 and this is slot 5. Unlike seq it ignores
        // st, so it always swings in the same direction.
        if (dataArray[2] == 3 && index == 5) {
            // The opening turn takes iconNode to -60 over 0.4 s. Killing it before it completes
            // stops OnComplete from running, so a fast re-init never starts the endless loop.
            wobble = iconNode.transform.DOLocalRotate(new Vector3(0, 0, -60f),.4f, RotateMode.FastBeyond360).SetEase(Ease.Linear).OnComplete(()=>{
                // Same five-step swing as seq, built fresh when the opening turn finishes.
                Sequence wobbleLoop = DOTween.Sequence();
                wobbleLoop.Append(iconNode.transform.DOLocalRotate(new Vector3(0, 0, 120f), .8f, RotateMode.FastBeyond360).SetEase(Ease.Linear));
                wobbleLoop.Append(iconNode.transform.DOLocalRotate(new Vector3(0, 0, -120f), .8f, RotateMode.FastBeyond360).SetEase(Ease.Linear));
                wobbleLoop.Append(iconNode.transform.DOLocalRotate(new Vector3(0, 0, 120f), .8f, RotateMode.FastBeyond360).SetEase(Ease.Linear));
                wobbleLoop.Append(iconNode.transform.DOLocalRotate(new Vector3(0, 0, -120f), .8f, RotateMode.FastBeyond360).SetEase(Ease.Linear));
                wobbleLoop.Append(iconNode.transform.DOLocalRotate(new Vector3(0, 0, -360), 1f, RotateMode.FastBeyond360).SetEase(Ease.Linear));
                // The loop count of -1 repeats forever, and Yoyo plays every other pass in
                // reverse. wobble keeps it, so the next init can kill it.
                wobbleLoop.SetLoops(-1, LoopType.Yoyo);
                // From here on wobble refers to the loop rather than the finished opening turn, so
                // the Kill in a later init reaches the loop.
                wobble = wobbleLoop;
            });
        }

    }
    /// <summary>
    /// Selects the fruit kind for a slot in layout id. Each case chooses which of dataArray[4], [5]
    /// or [6] applies to this index and copies the same element into indexF and the fruitList
    /// lookup, so name and kind stay matched. Ids 0, 10, 20 and so on up to 150 use dataArray[4]
    /// for every slot. An id without a case leaves indexF and iconName from the previous init, or
    /// their defaults, and loadFruitByName still runs.
    /// </summary>
    void getArrayId(int []dataArray, int id, int index){
        switch(id){
            case 0:
                iconName = UserDataMgr.getInstance().fruitList[dataArray[4]];
                indexF = dataArray[4];
                break;
            case 1:
                // Layout 1 alternates kinds by slot parity: index 3 gives 3 % 2 = 1, so
                // dataArray[4]; index 2 gives dataArray[5].
                if(index%2 == 1){
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[4]];
                    indexF = dataArray[4];
                }else{
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[5]];
                    indexF = dataArray[5];
                }
                break;
            case 2:
                // Layout 2 gives slots 1 and 2 the first kind and every other slot the second.
                if(index == 1 || index == 2){
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[4]];
                    indexF = dataArray[4];
                }else{
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[5]];
                    indexF = dataArray[5];
                }
                break;
            case 3:
                // Layout 3 splits slots into three groups: 1–2 take [4], 3–4 take [5], and
                // anything else, including slot 5, takes [6].
                if(index == 1 || index == 2){
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[4]];
                    indexF = dataArray[4];
                }else if(index == 3 ||index == 4){
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[5]];
                    indexF = dataArray[5];
                }else{
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[6]];
                    indexF = dataArray[6];
                }
                break;
            case 10:
                iconName = UserDataMgr.getInstance().fruitList[dataArray[4]];
                indexF = dataArray[4];
                break;
            case 11:
                // Slots 1, 4 and 6 get dataArray[4]; any other index gets dataArray[5].
                if(index == 1 || index == 4 || index == 6){
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[4]];
                    indexF = dataArray[4];
                }else{
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[5]];
                    indexF = dataArray[5];
                }
                break;
            case 12:
                // Only slot 5 takes the first kind here; every other slot takes the second.
                if(index == 5){
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[4]];
                    indexF = dataArray[4];
                }else{
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[5]];
                    indexF = dataArray[5];
                }
                break;
            case 13:
                if(index == 2 || index == 3){
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[4]];
                    indexF = dataArray[4];
                }else{
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[5]];
                    indexF = dataArray[5];
                }
                break;
            case 20:
                iconName = UserDataMgr.getInstance().fruitList[dataArray[4]];
                indexF = dataArray[4];
                break;
            case 21:
                if(index == 1 || index == 5){
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[4]];
                    indexF = dataArray[4];
                }else{
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[5]];
                    indexF = dataArray[5];
                }
                break;
            case 22:
                if(index == 1 || index == 5){
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[4]];
                    indexF = dataArray[4];
                }else if(index == 3 || index == 7){
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[5]];
                    indexF = dataArray[5];
                }else{
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[6]];
                    indexF = dataArray[6];
                }
                break;
            case 23:
                // Same parity split as layout 1.
                if(index%2 == 1){
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[4]];
                    indexF = dataArray[4];
                }else{
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[5]];
                    indexF = dataArray[5];
                }
                break;
            case 30:
                iconName = UserDataMgr.getInstance().fruitList[dataArray[4]];
                indexF = dataArray[4];
                break;
            case 31:
                // Odd slots take [4] except slot 5: index 5 passes 5 % 2 == 1 but fails index !=
                // 5, so it falls to dataArray[5] with the even slots.
                if((index%2 == 1)&&(index != 5)){
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[4]];
                    indexF = dataArray[4];
                }else{
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[5]];
                    indexF = dataArray[5];
                }
                break;
            case 32:
                // index % 4 == 1 holds for slots 1, 5, 9 and so on; for example 5 % 4 = 1 takes
                // [4], while 6 % 4 = 2 takes [5].
                if(index%4 == 1){
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[4]];
                    indexF = dataArray[4];
                }else{
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[5]];
                    indexF = dataArray[5];
                }
                break;
            case 33:
                // Three ranges: up to 3 takes [4], 4 to 6 takes [5], and 7 and above take [6].
                // Indexes of 0 or below also land in the first range.
                if(index <= 3){
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[4]];
                    indexF = dataArray[4];
                }else if(index > 3 && index <= 6){
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[5]];
                    indexF = dataArray[5];
                }else{
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[6]];
                    indexF = dataArray[6];
                }
                break;
            case 40:
                iconName = UserDataMgr.getInstance().fruitList[dataArray[4]];
                indexF = dataArray[4];
                break;
            case 41:
                if(index == 1 || index == 6){
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[4]];
                    indexF = dataArray[4];
                }else{
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[5]];
                    indexF = dataArray[5];
                }
                break;
            case 42:
                if(index == 2 || index == 5){
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[4]];
                    indexF = dataArray[4];
                }else{
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[5]];
                    indexF = dataArray[5];
                }
                break;
            case 43:
                if(index == 1 || index == 6){
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[4]];
                    indexF = dataArray[4];
                }else if(index == 2 || index==5){
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[5]];
                    indexF = dataArray[5];
                }else{
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[6]];
                    indexF = dataArray[6];
                }
                break;
            case 50:
                iconName = UserDataMgr.getInstance().fruitList[dataArray[4]];
                indexF = dataArray[4];
                break;
            case 51:
                if(index == 3 || index == 4 || index == 7){
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[4]];
                    indexF = dataArray[4];
                }else{
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[5]];
                    indexF = dataArray[5];
                }
                break;
            case 52:
                // Up to slot 3 takes [4], only slot 4 takes [5], and 5 and above take [6].
                if(index <= 3){
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[4]];
                    indexF = dataArray[4];
                }else if(index==4){
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[5]];
                    indexF = dataArray[5];
                }else{
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[6]];
                    indexF = dataArray[6];
                }
                break;
            case 53:
                if(index <= 2){
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[4]];
                    indexF = dataArray[4];
                }else if(index == 3 || index == 4 || index == 7){
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[5]];
                    indexF = dataArray[5];
                }else{
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[6]];
                    indexF = dataArray[6];
                }
                break;
            case 60:
                iconName = UserDataMgr.getInstance().fruitList[dataArray[4]];
                indexF = dataArray[4];
                break;
            case 61:
                if(index == 4){
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[4]];
                    indexF = dataArray[4];
                }else{
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[5]];
                    indexF = dataArray[5];
                }
                break;
            case 62:
                if(index <= 3){
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[4]];
                    indexF = dataArray[4];
                }else if(index==4){
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[5]];
                    indexF = dataArray[5];
                }else{
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[6]];
                    indexF = dataArray[6];
                }
                break;
            case 63:
                if(index == 1 || index == 3){
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[4]];
                    indexF = dataArray[4];
                }else if(index == 5 || index == 7){
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[5]];
                    indexF = dataArray[5];
                }else{
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[6]];
                    indexF = dataArray[6];
                }
                break;
            case 70:
                iconName = UserDataMgr.getInstance().fruitList[dataArray[4]];
                indexF = dataArray[4];
                break;
            case 71:
                if(index == 2 || index == 8){
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[4]];
                    indexF = dataArray[4];
                }else{
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[5]];
                    indexF = dataArray[5];
                }
                break;
            case 72:
                if(index == 2 || index == 8){
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[4]];
                    indexF = dataArray[4];
                }else if(index==4 || index == 5){
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[5]];
                    indexF = dataArray[5];
                }else{
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[6]];
                    indexF = dataArray[6];
                }
                break;
            case 73:
                // Slots up to 5 share the first kind; 6 and above take the second.
                if(index <= 5){
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[4]];
                    indexF = dataArray[4];
                }else{
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[5]];
                    indexF = dataArray[5];
                }
                break;
            case 80:
                iconName = UserDataMgr.getInstance().fruitList[dataArray[4]];
                indexF = dataArray[4];
                break;
            case 81:
                if(index == 5 || index == 6){
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[4]];
                    indexF = dataArray[4];
                }else{
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[5]];
                    indexF = dataArray[5];
                }
                break;
            case 82:
                if(index <= 2){
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[4]];
                    indexF = dataArray[4];
                }else{
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[5]];
                    indexF = dataArray[5];
                }
                break;
            case 83:
                if(index <= 2){
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[4]];
                    indexF = dataArray[4];
                }else if(index == 3 || index == 4){
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[5]];
                    indexF = dataArray[5];
                }else{
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[6]];
                    indexF = dataArray[6];
                }
                break;
            case 90:
                iconName = UserDataMgr.getInstance().fruitList[dataArray[4]];
                indexF = dataArray[4];
                break;
            case 91:
                if(index == 4){
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[4]];
                    indexF = dataArray[4];
                }else{
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[5]];
                    indexF = dataArray[5];
                }
                break;
            case 92:
                // index % 3 == 1 holds for slots 1, 4 and 7; for example 4 % 3 = 1 takes [4],
                // while 5 % 3 = 2 takes [5].
                if(index%3 == 1){
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[4]];
                    indexF = dataArray[4];
                }else{
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[5]];
                    indexF = dataArray[5];
                }
                break;
            case 93:
                // Slots 1, 2 and 5 take [4], slot 4 takes [5], and 3, 6 and the rest take [6].
                if(index == 1 || index == 2 || index == 5){
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[4]];
                    indexF = dataArray[4];
                }else if(index==4){
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[5]];
                    indexF = dataArray[5];
                }else{
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[6]];
                    indexF = dataArray[6];
                }
                break;
            case 100:
                iconName = UserDataMgr.getInstance().fruitList[dataArray[4]];
                indexF = dataArray[4];
                break;
            case 101:
                if(index%3 == 1){
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[4]];
                    indexF = dataArray[4];
                }else{
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[5]];
                    indexF = dataArray[5];
                }
                break;
            case 102:
                if(index == 4){
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[4]];
                    indexF = dataArray[4];
                }else{
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[5]];
                    indexF = dataArray[5];
                }
                break;
            case 103:
                if(index == 1 || index == 7){
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[4]];
                    indexF = dataArray[4];
                }else{
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[5]];
                    indexF = dataArray[5];
                }
                break;
            case 110:
                iconName = UserDataMgr.getInstance().fruitList[dataArray[4]];
                indexF = dataArray[4];
                break;
            case 111:
                // Slots 1, 3, 6 and 8 take the first kind, every other slot the second; layout 152
                // repeats this split.
                if(index == 1 || index == 3 || index == 6 || index == 8){
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[4]];
                    indexF = dataArray[4];
                }else{
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[5]];
                    indexF = dataArray[5];
                }
                break;
            case 112:
                if(index == 4 || index == 8){
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[4]];
                    indexF = dataArray[4];
                }else{
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[5]];
                    indexF = dataArray[5];
                }
                break;
            case 113:
                if(index <= 4){
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[4]];
                    indexF = dataArray[4];
                }else{
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[5]];
                    indexF = dataArray[5];
                }
                break;
            case 120:
                iconName = UserDataMgr.getInstance().fruitList[dataArray[4]];
                indexF = dataArray[4];
                break;
            case 121:
                if(index <= 3){
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[4]];
                    indexF = dataArray[4];
                }else{
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[5]];
                    indexF = dataArray[5];
                }
                break;
            case 122:
                if(index <= 4){
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[4]];
                    indexF = dataArray[4];
                }else{
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[5]];
                    indexF = dataArray[5];
                }
                break;
            case 123:
                if(index <= 2){
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[4]];
                    indexF = dataArray[4];
                }else if(index == 3 || index == 4){
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[5]];
                    indexF = dataArray[5];
                }else{
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[6]];
                    indexF = dataArray[6];
                }
                break;
            case 130:
                iconName = UserDataMgr.getInstance().fruitList[dataArray[4]];
                indexF = dataArray[4];
                break;
            case 131:
                if(index == 1 || index == 6 || index == 8){
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[4]];
                    indexF = dataArray[4];
                }else{
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[5]];
                    indexF = dataArray[5];
                }
                break;
            case 132:
                if(index == 2 || index == 4 || index == 5){
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[4]];
                    indexF = dataArray[4];
                }else{
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[5]];
                    indexF = dataArray[5];
                }
                break;
            case 133:
                if(index == 3){
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[4]];
                    indexF = dataArray[4];
                }else{
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[5]];
                    indexF = dataArray[5];
                }
                break;
            case 140:
                iconName = UserDataMgr.getInstance().fruitList[dataArray[4]];
                indexF = dataArray[4];
                break;
            case 141:
                if(index <= 4){
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[4]];
                    indexF = dataArray[4];
                }else{
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[5]];
                    indexF = dataArray[5];
                }
                break;
            case 142:
                if(index == 1 || index == 6){
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[4]];
                    indexF = dataArray[4];
                }else{
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[5]];
                    indexF = dataArray[5];
                }
                break;
            case 143:
                if(index <= 2){
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[4]];
                    indexF = dataArray[4];
                }else if(index == 3 || index == 4){
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[5]];
                    indexF = dataArray[5];
                }else{
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[6]];
                    indexF = dataArray[6];
                }
                break;
            case 150:
                iconName = UserDataMgr.getInstance().fruitList[dataArray[4]];
                indexF = dataArray[4];
                break;
            case 151:
                if(index == 4 || index == 5){
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[4]];
                    indexF = dataArray[4];
                }else{
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[5]];
                    indexF = dataArray[5];
                }
                break;
            case 152:
                if(index == 1 || index == 3 || index == 6 || index == 8){
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[4]];
                    indexF = dataArray[4];
                }else{
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[5]];
                    indexF = dataArray[5];
                }
                break;
            case 153:
                // Up to slot 3 takes [4], slots 4–5 take [5], and 6 and above take [6].
                if(index <= 3){
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[4]];
                    indexF = dataArray[4];
                }else if(index == 4 || index == 5){
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[5]];
                    indexF = dataArray[5];
                }else{
                    iconName = UserDataMgr.getInstance().fruitList[dataArray[6]];
                    indexF = dataArray[6];
                }
                break;
        }
        // Sprite and scale are decided by indexF, which was just set from the same dataArray entry
        // as iconName.
        loadFruitByName(iconName);

    }
    /// <summary>
    /// Applies spriteList[indexF] and the kind's base scale: 1.35 for kinds 0 and 3, 1.2 for kind
    /// 1, 1.7 for kind 5, and 1 for kinds 2, 4 and 6. Other kinds keep their current scale. An
    /// indexF past the end of spriteList throws before the scale is set.
    /// </summary>
    private void loadFruitByName(string name){
        iconImg.sprite = spriteList[indexF];
        switch(indexF){
           case 0:
               transform.localScale = new Vector3(1.35f, 1.35f, 1);
               break;
           case 1:
               transform.localScale = new Vector3(1.2f, 1.2f, 1);
               break;
           case 2:
               transform.localScale = new Vector3(1f, 1f, 1);
               break;
           case 3:
               transform.localScale = new Vector3(1.35f, 1.35f, 1);
               break;
           case 4:
               transform.localScale = new Vector3(1f, 1f, 1);
               break;
           case 5:
               transform.localScale = new Vector3(1.7f, 1.7f, 1);
               break;
           case 6:
               transform.localScale = new Vector3(1f, 1f, 1);
               break;
        }
    }
    /// <summary>
    /// Gives the base scale of loadFruitByName divided by the x scale of the great-grandparent, so
    /// the fruit keeps its apparent size while that ancestor scales. For example, an ancestor x
    /// scale of 0.5 gives curZ = 2, so kind 1 becomes 2.4. The method needs three levels of
    /// parents, and a zero x scale yields an infinite float factor rather than an exception.
    /// </summary>
    private void refreshScale(){
        float curZ = 1/transform.parent.parent.parent.transform.localScale.x;
        switch(indexF){
           case 0:
               transform.localScale = new Vector3(1.35f*curZ, 1.35f*curZ, 1);
               break;
           case 1:
               transform.localScale = new Vector3(1.2f*curZ, 1.2f*curZ, 1);
               break;
           case 2:
               transform.localScale = new Vector3(1f*curZ, 1f*curZ, 1);
               break;
           case 3:
               transform.localScale = new Vector3(1.35f*curZ, 1.35f*curZ, 1);
               break;
           case 4:
               transform.localScale = new Vector3(1f*curZ, 1f*curZ, 1);
               break;
           case 5:
               transform.localScale = new Vector3(1.7f*curZ, 1.7f*curZ, 1);
               break;
           case 6:
               transform.localScale = new Vector3(1f*curZ, 1f*curZ, 1);
               break;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Setting local z to the negative of the grandparent's world z cancels that spin, so the
        // fruit holds its on-screen angle while the grandparent rotates. The cancellation is exact
        // when the parent adds no rotation of its own.
        if(gameObject.activeSelf){
            transform.localEulerAngles = new Vector3(0, 0, -transform.parent.parent.eulerAngles.z);
            // Pins the fruit to its parent's origin each frame, undoing any drift in local
            // position.
            if(transform.localPosition != Vector3.zero){
                transform.localPosition = Vector3.zero;
            }
        }
        // Kind 0 is left out, so it keeps the uncompensated scale set by loadFruitByName; every
        // other kind is rescaled against the ancestor each frame.
        if(indexF != 0){
            refreshScale();
        }
    }
    /// <summary>
    /// Starts the spin from its beginning only when it is idle, so repeated calls during the 4.2 s
    /// play don't reset it. seq is created in Start, so a call before Start has run finds it null.
    /// </summary>
    public void playRotate(){
        if(!seq.IsPlaying()){
            seq.Restart();
        }
    }
    /// <summary>
    /// Scores and removes the fruit once. Clearing alive first makes every later call a no-op until
    /// init re-arms it. The calls that follow share state on the LayerPlay and UserDataMgr
    /// singletons.
    /// </summary>
    public void cutFruit(){
        if(alive){
            alive = false;
            // subCoin gains the current per-cut value, the tip shows that same value, and curCoin
            // is incremented only afterwards. For example, with curCoin at 3, subCoin rises by 3,
            // "+3" is shown, and the next cut is worth 4.
            LayerPlay.getInstance().subCoin += LayerPlay.getInstance().curCoin;
            LayerPlay.getInstance().showTip(transform.position);
            // The device vibration runs only when the shock setting is 0.
            if(UserDataMgr.getInstance().shock == 0){
                SDK.IOSShock1();
            }
            PanelCoin.getInstance().showTip1("+"+LayerPlay.getInstance().curCoin, transform);
            LayerPlay.getInstance().curCoin ++;
            // Hides the fruit by deactivating its own GameObject, which stops its Update. icon is
            // assigned in init, so cutting before init dereferences null.
            icon.SetActive(false);
            // The task update, fruitCount decrement and refreshCurCount(1) each count this cut
            // once, which the alive guard ensures.
            refreshTask();
            LayerPlay.getInstance().fruitCount--;
            UserDataMgr.getInstance().refreshCurCount(1);
            playCutAudio();
            // The cut prefab is looked up by iconName under the Resources folder path
            // prefab/ui/play/cutFruit/, so each fruitList name needs a matching prefab there. If
            // Resources.Load finds nothing, Instantiate receives null and throws.
            GameObject obj = Instantiate(Resources.Load("prefab/ui/play/cutFruit/"+iconName, typeof(GameObject))) as GameObject;
            // Parenting the piece under LayerPlay's playNode keeps it alive after this fruit is
            // deactivated.
            obj.transform.SetParent(LayerPlay.getInstance().transform.Find("playNode").transform);
            // The world position of this fruit is written as the new object's local position
            // within playNode. It is also the position passed on to PlayMove.
            obj.transform.localPosition = transform.position;
            // Copies the current scale, including any ancestor compensation applied by
            // refreshScale.
            obj.transform.localScale = transform.localScale;
            // The spawned CutFruit component receives the start position and the fruit kind for
            // its motion.
            obj.GetComponent<CutFruit>().PlayMove(obj.transform.localPosition, indexF);
        }
    }
    /// <summary>
    /// Plays one hit sound per kind; kind 1 also plays a slash sound first. Kinds outside 0 to 6
    /// play nothing.
    /// </summary>
    void playCutAudio(){
        switch(indexF){
            case 0:
                AudioSourceManager.getInstance().PlayAudio("ev_hit_watermelon",1);
                break;
            case 1:
                AudioSourceManager.getInstance().PlayAudio("ev_slash_default",1);
                AudioSourceManager.getInstance().PlayAudio("ev_hit_apple",1);
                break;
            case 2:
                AudioSourceManager.getInstance().PlayAudio("ev_hit_orange",1);
                break;
            case 3:
                AudioSourceManager.getInstance().PlayAudio("ev_hit_mango",1);
                break;
            case 4:
                AudioSourceManager.getInstance().PlayAudio("ev_hit_lemon",1);
                break;
            case 5:
                AudioSourceManager.getInstance().PlayAudio("ev_hit_pineapple",1);
                break;
            case 6:
                AudioSourceManager.getInstance().PlayAudio("ev_hit_kiwi",1);
                break;
        }
    }
    /// <summary>
    /// Adds 1 to the task whose id is indexF + 5, so kinds 0 to 6 map to task ids 5 to 11; other
    /// kinds update no task.
    /// </summary>
    void refreshTask(){
        switch(indexF){
            case 0:
                UserDataMgr.getInstance().refreshTask(5, 1);
                break;
            case 1:
                UserDataMgr.getInstance().refreshTask(6, 1);
                break;
            case 2:
                UserDataMgr.getInstance().refreshTask(7, 1);
                break;
            case 3:
                UserDataMgr.getInstance().refreshTask(8, 1);
                break;
            case 4:
                UserDataMgr.getInstance().refreshTask(9, 1);
                break;
            case 5:
                UserDataMgr.getInstance().refreshTask(10, 1);
                break;
            case 6:
                UserDataMgr.getInstance().refreshTask(11, 1);
                break;
        }

    }
    public void showScore(int score){

    }

    
}
