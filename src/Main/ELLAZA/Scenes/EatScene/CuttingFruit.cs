/*
 * Lets the player slice a fruit with a downward drag. A press records the screen position, and a
 * release checks that the vertical travel exceeds 60 pixels; a qualifying drag splits the current
 * fruit with a plane placed at the on-screen finger tip, not at the drag points. Init must run
 * first: it takes the first child of the given parent as the fruit, sets how many cuts the current
 * MakeSaLad stage needs, places the finger tip and opens the isBegin gate that both pointer
 * handlers check. CheckIsCut keeps cutCount and CurrentFruit in step across cuts, lets finished
 * pieces fall, creates juice through the FruitJuiceManager and advances MakeSaLad.CurrentSaladType
 * when the count is reached. The eat-scene and mouse-follower components are read once from
 * EatCommon on wake, so they must be registered before this one; the juice manager is supplied
 * only through SetFruitJuiceManager.
 */
using UnityEngine;
using Talmenix.CodingTools;
using DG.Tweening;
using Talmenix;
using Talmenix.Uno;
using Talmenix.CareBaby;
using UnityEngine.Events;
using ILRuntime.Redstone;
using UnityEngine.EventSystems;
namespace Main.ELLAZA.Scenes.EatScene
{
    public class CuttingFruit: CommonSComp
    {
        CareBabyEat _careBabyEat;
        MakeSaLad _makeSaLad;
        /// <summary>
        /// Its _listen flag is switched on at every accepted press and off when a fruit is
        /// finished, and its _camera is filled from the main camera by Init if still empty.
        /// </summary>
        MouseFollower _mouseFollower;
        FruitJuiceManager _fruitJuiceManager;
        /// <summary>
        /// Overwritten on every Init with the eat-scene main camera, and used to turn screen points
        /// into world points for the cutting plane.
        /// </summary>
        public Camera mainCamera;
        public Camera UIcamera;
        /// <summary>
        /// Hidden on wake, when a fruit is finished and during the pause after the first apple cut;
        /// shown again by Init.
        /// </summary>
        public GameObject ShowCuttingTip;
        Transform CuttingParent;
        /// <summary>
        /// The piece the next cut is applied to, replaced after every successful split by one of
        /// the resulting parts; it must carry a ShatterTool component.
        /// </summary>
        GameObject CurrentFruit;
        /// <summary>
        /// Screen-space pixel positions of the last press and release; their z is zero because they
        /// come from PointerEventData.position.
        /// </summary>
        Vector3 startEnterPos, endExitPos;
        /// <summary>
        /// 需要的完成切割次数
        /// </summary>
        int CompeleteCutCount, cutCount;
        /// <summary>
        /// Screen-space depth of the first fruit, taken once in Init and reused for every later
        /// cut, so the cutting plane stays at that distance from the camera even after pieces move.
        /// </summary>
        float DepthZ;
        /// <summary>
        /// Gate for both pointer handlers: false until Init, and cleared for 1.2 seconds after the
        /// first apple cut so that presses during that pause are ignored.
        /// </summary>
        bool isBegin;
        /// <summary>
        /// _effect is the completion effect passed to Init; TempNextCutOBJ holds the apple half set
        /// aside after the first apple cut until the second cut switches to it.
        /// </summary>
        GameObject _effect, TempNextCutOBJ;
        ShowClickTip _showClickTip;
        /// <summary>
        /// Publishes this instance on EatCommon before reading the other shared components, then
        /// looks up the UI camera and tip object by their UIData keys. The first child of this
        /// object becomes the ShowClickTip entity, and the press and release handlers are attached
        /// to this transform, so presses must land on it.
        /// </summary>
        protected override void OnAwake(object[] args)
        {
            SSingleton<EatCommon>.Ins.CuttingFruit = this;
            _careBabyEat = SSingleton<EatCommon>.Ins.CareBabyEat;
            _makeSaLad = SSingleton<EatCommon>.Ins.MakeSaLad;
            _mouseFollower = SSingleton<EatCommon>.Ins.MouseFollower;
            var CSceneData = SSingleton<EatCommon>.Ins.UIData;
            UIcamera = CSceneData.GetCamera("切割", "UICamera");
            ShowCuttingTip = CSceneData.GetGameObject("切割", "ShowCuttingTip");
            var tempEntity = Entity.AddChild("虚线");
            tempEntity.UnityObject = UnityObject.transform.GetChild(0).gameObject;
            _showClickTip = tempEntity.AddComp<ShowClickTip>();
            transform.OnDown(OnPointerDown);
            transform.OnUp(OnPointerUp);

            ShowCuttingTip.gameObject.SetActive(false);

        }
        /// <summary>
        /// Replaces the MakeSaLad read from EatCommon on wake; Init and CheckIsCut read
        /// CurrentSaladType from whichever was set last.
        /// </summary>
        public void SetMakeSaLad(MakeSaLad makeSaLad) {
            _makeSaLad = makeSaLad;
        }
        /// <summary>
        /// Must be called before the first successful cut, because every fruit branch in CheckIsCut
        /// calls CreateFruitJuice on this field.
        /// </summary>
        public void SetFruitJuiceManager(FruitJuiceManager fruitJuiceManager)
        {
            _fruitJuiceManager = fruitJuiceManager;
        }
        /// <summary>
        /// Resets the count and the finger position for a new fruit. cutParent needs at least one
        /// child, because its first child becomes the fruit and supplies DepthZ.
        /// </summary>
        public void Init(Transform cutParent, GameObject effect)
        {
            mainCamera = _careBabyEat.MAINCAM;
            _showClickTip.StopTip();
            _showClickTip.BeginTip();
            cutCount = 0;
            //切割父物体
            CuttingParent = cutParent;
            //当前第一个切割的水果
            CurrentFruit = CuttingParent.GetChild(0).gameObject;
            //切割点显示深度
            DepthZ = mainCamera.WorldToScreenPoint(CurrentFruit.transform.position).z;
            //手指显示开始位置
            transform.localPosition = Vector3.zero;
            ShowCuttingTip.SetActive(true);
            _showClickTip.BeginTip();
            _effect=effect;
            // The finger tip starts at local x 0 and the stage overrides it: banana at -35 with 4
            // cuts, apple keeping 0 with 3 cuts. Stages without their own case, including both
            // strawberry stages, take 1 cut with the finger at 35.
            switch (_makeSaLad.CurrentSaladType)
            {
                //切香蕉时，需要切割4次
                case MakeSaLadType.切香蕉开始:
                    CompeleteCutCount = 4;
                    transform.localPosition = new Vector3(-35,0,0); 
                    break;
                case MakeSaLadType.切苹果开始:
                    CompeleteCutCount = 3;
                    break;
                //其他时候，只显示1次切割
                default:
                    transform.localPosition = new Vector3(35, 0, 0);
                    CompeleteCutCount = 1;
                    break;
            }
            // Fills the follower's camera only when none has been set, so a camera assigned
            // elsewhere is kept.
            if (_mouseFollower._camera == null)
            {
                _mouseFollower._camera = mainCamera;
            }
            isBegin=true;
        }
        /// <summary>
        /// Both handlers are attached in OnAwake and do nothing until Init sets isBegin.
        /// </summary>
        public void OnPointerDown(DownEvent downEvent)
        {
            if (!isBegin) return;
            OnBeginCut(downEvent.PointerEventData);
        }
        public void OnPointerUp(UpEvent upEvent)
        {
            if (!isBegin) return;
            OnEndCut(upEvent.PointerEventData);
        }

   
 
        //开始切的时候记录一下坐标
        void OnBeginCut(PointerEventData eventData)
        {
             // Set before the completion check, so every press that passes the gate sets it.
             _mouseFollower._listen = true;
            //如果已经完成切
            if (cutCount >= CompeleteCutCount) return;
            // Only the y of this position matters later, when it is compared with the release
            // point.
            startEnterPos = eventData.position;
        }
        //结束切的时候记录一下坐标, 然后开始检测切割
        void OnEndCut(PointerEventData eventData)
        {   
            //记录位置
            endExitPos = eventData.position;
            
            // Runs on every release while isBegin is true, until the fruit is fully cut. Whether it
            // counts as a cut is decided inside CheckIsCut.
            if (cutCount >= CompeleteCutCount) return;
            // CheckIsCut splits only when the press and release differ by more than 60 pixels in
            // y, in either direction. A press at y 500 and a release at y 420 differ by 80 and
            // cut; 500 to 450 differs by 50 and does nothing. The plane passes through the finger
            // tip's world point at depth DepthZ. It contains both world down and the world
            // direction of a vertical screen span of a fifth of the screen height around the tip.
            // Its normal is their normalized cross product, which is zero if that span points
            // straight down. A split that returns no parts leaves cutCount and CurrentFruit
            // unchanged.
            CheckIsCut(startEnterPos, endExitPos);
        }
        /// <summary>
        /// 判断是否切
        /// </summary>
        /// <param name="startPos"></param>
        /// <param name="endPos"></param>
        void CheckIsCut(Vector3 startPos, Vector3 endPos)
        {
            //如果开始切的高度和结束切的高度之差大,认为是下切
            if (Mathf.Abs(startPos.y - endPos.y) > 60)
            {
                //每次切割播放切割音效
                MonoSingleton<AudioManager>.Ins.PlaySound(Sound.YX1902023, AudioPlayMode.Overlay);
                //手指UI上的点
                Vector3 mousePosOnUI = UIcamera.WorldToScreenPoint(transform.position);

                //UI点往上移一个屏幕高度的10分之一
                Vector3 downPos = mousePosOnUI + new Vector3(0, Screen.height / 10, 0);
                //UI点往下移一个屏幕高度的10分之一
                Vector3 upPos = mousePosOnUI - new Vector3(0, Screen.height / 10f, 0);

                //在世界坐标上上下两点构成的向量
                Vector3 vecUpDown =
                    mainCamera.ScreenToWorldPoint(new Vector3(downPos.x, downPos.y, mainCamera.farClipPlane)) -
                    mainCamera.ScreenToWorldPoint(new Vector3(upPos.x, upPos.y, mainCamera.farClipPlane));

                //根据上下形成的向量和手指UI上的点连成的点做一个面
                Plane plane = new Plane(Vector3.Normalize(Vector3.Cross(vecUpDown, Vector3.down)),
                     mainCamera.ScreenToWorldPoint(new Vector3(mousePosOnUI.x, mousePosOnUI.y, DepthZ)));
                //切割水果，得到两个部分
                GameObject[] go = CurrentFruit.transform.GetComponent<ShatterTool>().Split(new Plane[] { plane });

                //没有切分出部分时
                if (go.Length == 0) return;

                //将当前需要切割的物体设定为左侧部分
                CurrentFruit = go[0];
                // Counted only after a split produced parts. go[0] has just become the current
                // fruit, and the branches below read both go[0] and go[1], so two pieces are
                // needed here.
                cutCount++;

                // Each stage decides which pieces fall, where the finger goes next and when
                // CurrentSaladType advances. ++ on the enum adds one to its underlying value, so
                // the next stage is the member that holds that value.
                switch (_makeSaLad.CurrentSaladType)
                {
                    //香蕉切片需要切割4次
                    case MakeSaLadType.切香蕉开始:
                        //切割完成后重制手指位置
                        _showClickTip.StopTip();
                        _showClickTip.BeginTip();
                        _fruitJuiceManager.CreateFruitJuice("香蕉");
                        // Banana keeps go[0] as the piece to cut again and lets go[1] fall; the
                        // two are nudged 0.005 apart along local x so the slice separates. The
                        // finger moves 50 right per cut, so from -35 it sits at 15, 65, 115 and
                        // 165 after the four cuts.
                        transform.localPosition += new Vector3(50, 0, 0);
                        go[0].transform.localPosition = go[0].transform.localPosition-(new Vector3(0.005f,0,0));
                        go[1].GetComponent<Rigidbody>().isKinematic = false;
                        go[1].transform.localPosition = go[1].transform.localPosition+(new Vector3(0.005f,0,0));
                        //如果超过次数
                        if (cutCount >= CompeleteCutCount)
                        {
                            //开始掉落
                            go[0].GetComponent<Rigidbody>().isKinematic = false;
                            //禁止计算坐标
                            _mouseFollower._listen = false;
                            //关掉开始提示
                            _showClickTip.StopTip();
                            ShowCuttingTip.gameObject.SetActive(false);
                            //播放切割完成音效
                            MonoSingleton<AudioManager>.Ins.PlaySound(Sound.YX1902090, AudioPlayMode.OverlapSelf);
                            _effect.SetActive(true);
                            // Advances immediately, in the same release that finished the banana.
                            _makeSaLad.CurrentSaladType++;
                        }     
                        break;
                    //草莓切割1次
                    case MakeSaLadType.切草莓A开始 :
                    case MakeSaLadType.切草莓B开始 :
                        //切割完成后重置文本提示
                        _showClickTip.StopTip();
                        _showClickTip.BeginTip();
                        // Both strawberry stages use Init's default of one cut, so the first
                        // qualifying drag lets both halves fall and completes the fruit.
                        _fruitJuiceManager.CreateFruitJuice("草莓");
                        go[0].GetComponent<Rigidbody>().isKinematic = false;
                        go[1].GetComponent<Rigidbody>().isKinematic = false;
                        if (cutCount >= CompeleteCutCount)
                        {
                            _mouseFollower._listen = false;

                            _showClickTip.StopTip();
                            ShowCuttingTip.gameObject.SetActive(false);
                            _effect.StopEffect();
                            _effect.PlayEffect();
                            MonoSingleton<AudioManager>.Ins.PlaySound(Sound.YX1902090, AudioPlayMode.OverlapSelf);
                       
                            // The stage advances 1.2 seconds later. isBegin stays true in the
                            // meantime, but the count check in OnEndCut blocks further cuts.
                            MonoSingleton<MyCoroutine>.Ins.InvokeWaitForSeconds(() =>
                            {
                                _makeSaLad.CurrentSaladType++;
                            },1.2f);
                        }
                        break;
                    //苹果切割3次
                    case MakeSaLadType.切苹果开始:
                        _fruitJuiceManager.CreateFruitJuice("苹果");
                        if(cutCount == 1)
                        {
                            // After the first apple cut both halves get the same UV tiling and
                            // offset on their TargetUvMapper and both fall. Cutting continues on
                            // go[1], and go[0] is parked in TempNextCutOBJ.
                            var firstMapper = go[0].GetComponent<TargetUvMapper>();
                            var secondMapper = go[1].GetComponent<TargetUvMapper>();
                            firstMapper.tiling = new Vector2(0.08f, 0.24f);
                            firstMapper.offset = new Vector2(0.09f, 0.09f);
                            secondMapper.tiling = new Vector2(0.08f, 0.24f);
                            secondMapper.offset = new Vector2(0.09f, 0.09f);
                            go[0].GetComponent<Rigidbody>().isKinematic = false;
                            go[1].GetComponent<Rigidbody>().isKinematic = false;
                            CurrentFruit = go[1];
                            TempNextCutOBJ = go[0];
                            ShowCuttingTip.gameObject.SetActive(false);
                            // Pointer events are ignored for 1.2 seconds while the halves fall.
                            // The callback then reopens the gate and shows the tip with the finger
                            // at -125.
                            isBegin = false;
                            MonoSingleton<MyCoroutine>.Ins.InvokeWaitForSeconds(() =>
                            {
                                ShowCuttingTip.gameObject.SetActive(true);
                                _showClickTip.StopTip();
                                _showClickTip.BeginTip();
                                isBegin = true;
                                transform.localPosition = new Vector3(-125, 0, 0);
                            }, 1.2f);
                            // Returning here instead of breaking has the same effect, because
                            // nothing follows the switch.
                            return;
                        }
                        else if (cutCount == 2) 
                        {
                            // The second cut splits the go[1] half and both of its pieces fall.
                            // The parked half becomes the target for the third cut, with the
                            // finger moved to 140.
                            go[0].GetComponent<Rigidbody>().isKinematic = false;
                            go[1].GetComponent<Rigidbody>().isKinematic = false; 
                            CurrentFruit = TempNextCutOBJ;
                            ShowCuttingTip.gameObject.SetActive(true);
                            _showClickTip.StopTip();
                            _showClickTip.BeginTip();
                            isBegin = true;
                            transform.localPosition = new Vector3(140, 0, 0);
                        }
                        else
                        {
                            // The third cut splits the parked half, lets both pieces fall and,
                            // with cutCount at 3, completes the apple and advances the stage at
                            // once.
                            go[0].GetComponent<Rigidbody>().isKinematic = false;
                            go[1].GetComponent<Rigidbody>().isKinematic = false;
                            if (cutCount >= CompeleteCutCount)
                            {
                                //触发特效
                                _effect.StopEffect();
                                _effect.PlayEffect();
                                //播放生成沙拉音效
                                MonoSingleton<AudioManager>.Ins.PlaySound(Sound.YX1902090, AudioPlayMode.OverlapSelf);
                                //禁止计算坐标
                                _mouseFollower._listen = false;
                                _showClickTip.StopTip();
                                ShowCuttingTip.gameObject.SetActive(false);
                                _makeSaLad.CurrentSaladType++;
                            }
                            else
                            {
                                _showClickTip.StopTip();
                                ShowCuttingTip.gameObject.SetActive(false);
                            }
                        }
                        break;
                }
            }
        }
        }
}
