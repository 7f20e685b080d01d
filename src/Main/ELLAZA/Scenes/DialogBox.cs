/*
 * Plays a sequence of voiced dialogue lines in a panel. Each line's text is typed out over the
 * length of its voice clip, while a mother character plays a matching animation. ShowDialogs and
 * ShowDialog first reset the panel and register animation events on the "对话框下落" clip. After a
 * short delay they scale in the person and then the background, then chain PlayVoice calls. After
 * the last line, a sound plays and _ani is enabled. The registered "回调" event is the only place
 * the stored Complete callback is called, and "结束" deactivates the panel.
 */
using UnityEngine;
using Talmenix.CodingTools;
using Talmenix.Uno;
using DG.Tweening;
using ILRuntime.Redstone;
using RectTransform = UnityEngine.RectTransform;
using TMPro;

namespace Main.ELLAZA.Scenes
{
    public class DialogBox: CommonSComp
    {
        private TMP_Text _text;
        private RectTransform _back;
        private RectTransform _people;
        private RectTransform _panelRect;
        private GameObject _panel;
        private Animator _ani;
        private Animator _ellazaMom;
        /// <summary>
        /// Set by each ShowDialogs or ShowDialog call, replacing any earlier callback. It is
        /// invoked only from the "回调" animation event.
        /// </summary>
        private System.Action Complete;
        /// <summary>
        /// Holds the latest typing tween so OnDispose can kill it.
        /// </summary>
        private DG.Tweening.Tweener _textTweener;
        private AnimationCurve _showBackCurve;



        /// <summary>
        /// Looks up child parts by name through SceneData. The animator that carries the closing
        /// events is taken from the panel object itself.
        /// </summary>
        protected override void OnAwake(params object[] args)
        {
            var data = gameObject.GetComponent<SceneData>();
            _text = data.GetTMP_Text("文本框");
            _back = data.GetRectTransform("背景");
            _people = data.GetRectTransform("人物");
            _panelRect = data.GetRectTransform("底板");
            _ellazaMom = data.GetAnimator("JOJO妈妈");
            _panel = _panelRect.gameObject;
            _ani = _panel.GetComponent<Animator>();
            _showBackCurve = data.GetAnimationCurve("背景出现曲线");
        }

        public void ShowDialogs(string[] audioNames ,string[] contents, string[] momAniNames, 
            System.Action complete = null)
        {
            // The callback is not run when the lines finish, only later when the "对话框下落" clip
            // reaches 0.4 and raises "回调".
            Complete = complete;
            _ani.AddAnimationEvent("对话框下落",0.4f,AnimationEvent,"回调");
            _ani.AddAnimationEndEvent("对话框下落", AnimationEvent,"结束");
            
            
            // Starts both parts at zero scale so the DOScale tweens below grow them from hidden to
            // full size.
            _people.localScale = Vector3.zero;
            _back.localScale = Vector3.zero;
            _panelRect.SetAnchoredPosition("显示");
            _panelRect.localScale = Vector3.one;
            _panel.SetActive(true);

            // After a 0.1 delay, the steps run in this order: clear text, grow the person (0.4,
            // OutBack), play a sound, grow the background along _showBackCurve (0.45), then start
            // the voices.
            Time.AddTimeout(this, () =>
            {
                _text.text = string.Empty;
                _people.DOScale(1, 0.4f).SetEase(Ease.OutBack).OnComplete(() =>
                {
                    MonoSingleton<AudioManager>.Ins.PlaySound("YX1900004",AudioPlayMode.Cancel);
                    _back.DOScale(1, 0.45f).SetEase(_showBackCurve).OnComplete(() =>
                    {
                        PlayVoices(audioNames, contents, momAniNames);
                    });
                });
            },0.1f);
        }

        /// <summary>
        /// Plays the first line and then recurses on the remaining arrays. A length mismatch is
        /// only logged, so a shorter contents or momAniNames array throws once the index runs
        /// past its end. An empty audioNames array throws immediately.
        /// </summary>
        private void PlayVoices(string[] audioNames ,string[] contents, string[] momAniNames)
        {
            if (audioNames.Length != contents.Length)
            {
                DebugBuild.LogError("对话框语音与内容长度不匹配！");
            }
            // Always plays element 0. The continuation recurses on the arrays with their first
            // element dropped.
            PlayVoice(audioNames[0],contents[0],momAniNames[0], ()=>
            {
                if (audioNames.Length <= 1)
                {
                    Time.AddTimeout(this, () =>
                    {
                        MonoSingleton<AudioManager>.Ins.PlaySound("YX1900005",AudioPlayMode.Cancel);
                        _ani.enabled = true;
                    },0.35f);
                    return;
                }
                // Copies the tails, with the length taken from audioNames. Example: three audio
                // names give tails of length 2, then 1, and the call with length 1 ends the chain.
                var newAudioNames = new string[audioNames.Length - 1];
                var newContents = new string[contents.Length - 1];
                var newMomAniNames = new string[momAniNames.Length - 1];
                for(var i = 0 ; i < audioNames.Length - 1; i++)
                {
                    newAudioNames[i] = audioNames[i + 1];
                    newContents[i] = contents[i + 1];
                    newMomAniNames[i] = momAniNames[i + 1];
                }
                PlayVoices(newAudioNames,newContents,newMomAniNames);
            });
        }

        /// <summary>
        /// Only the four listed names start an animation. Any other value, including null, leaves
        /// _ellazaMom unchanged.
        /// </summary>
        private void PlayMomAni(string momAniName)
        {
            switch (momAniName)
            {
                case "期待":
                    _ellazaMom.Play("通用_妈妈_期待说话");
                    break;
                case "咳嗽":
                    _ellazaMom.Play("通用_妈妈_咳嗽说话");
                    break;
                case "欣慰":
                    _ellazaMom.Play("通用_妈妈_欣慰说话");
                    break;
                case "打招呼":
                    _ellazaMom.Play("通用_妈妈_打招呼");
                    break;
            }
        }

        /// <summary>
        /// Single-line form of ShowDialogs with the same intro and closing sequence, without the
        /// array handling.
        /// </summary>
        public void ShowDialog(string audioName, string content, string momAniName, System.Action complete = null)
        {
            Complete = complete;
            _ani.AddAnimationEvent("对话框下落",0.4f,AnimationEvent,"回调");
            _ani.AddAnimationEndEvent("对话框下落", AnimationEvent,"结束");
            
            _people.localScale = Vector3.zero;
            _back.localScale = Vector3.zero;
            _panelRect.SetAnchoredPosition("显示");
            _panelRect.localScale = Vector3.one;
            _panel.SetActive(true);
            
            Time.AddTimeout(this, () =>
            {
                _text.text = string.Empty;
                _people.DOScale(1, 0.4f).SetEase(Ease.OutBack).OnComplete(() =>
                {
                    MonoSingleton<AudioManager>.Ins.PlaySound("YX1900004",AudioPlayMode.Cancel);
                    _back.DOScale(1, 0.45f).SetEase(_showBackCurve).OnComplete(() =>
                    {
                        PlayVoice(audioName,content,momAniName, ()=>
                        {
                            Time.AddTimeout(this, () =>
                            {
                                MonoSingleton<AudioManager>.Ins.PlaySound("YX1900005",AudioPlayMode.Cancel);
                                _ani.enabled = true;
                            },0.35f);
                        });
                    });
                });
            },0.1f);
        }

        /// <summary>
        /// Receives the string parameters registered in ShowDialog(s), so these case labels must
        /// match those strings.
        /// </summary>
        private void AnimationEvent(string param)
        {
            switch (param)
            {
                case "回调":
                    Complete?.Invoke();
                    break;
                case "结束":
                    _panel.SetActive(false);
                    break;
            }
        }

        /// <summary>
        /// async void, so callers are not told when it finishes. The typing duration comes from the
        /// loaded clip's Length, so text and voice end together.
        /// </summary>
        private async void PlayVoice(string audioName ,string content , string momAniName, System.Action complete)
        {
            var data = await MonoSingleton<AudioManager>.Ins.PlayVoiceAsync(audioName,AudioPlayMode.KeyUI);
            if (data == null)
            {
                // On this path no text is typed and complete is not invoked.
                DebugBuild.LogError("人声音频缺失");
            }
            else
            {
                var time = data.Length;
                var str = string.Empty;
                PlayMomAni(momAniName);
                // Tweens a string from empty to content at linear speed. Each update copies the
                // partly revealed string into the text field, and complete runs when the whole
                // content is shown.
                _textTweener = DOTween.To(()=>str, x=>str= x, content, time)
                    .SetEase(Ease.Linear).OnUpdate(()=>
                    {
                        _text.text = str;
                    }).OnComplete(() =>
                    {
                        complete?.Invoke();
                    });
                
            }
            
        }

        /// <summary>
        /// Kill(false) stops the tween without completing it, so its OnComplete continuation does
        /// not run after disposal.
        /// </summary>
        protected override void OnDispose()
        {
            if (_textTweener != null)
            {
                _textTweener.Kill(false);
                _textTweener = null;
            }
        }
    }
}
