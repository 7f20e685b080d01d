/*
 * Runs the sleep scene's stages and its day-to-night lighting. On awake it starts the music, wraps
 * the two stage objects in child entities with their components, and sets the first stage, which
 * starts that stage's setup through the property setter. Each later stage change deactivates one
 * stage object, activates the other, and initialises the new one after a short delay. The last
 * stage reloads the start scene. The two lighting methods share the material list, so they must
 * run in order.
 */
using System.Collections.Generic;
using DG.Tweening;
using ILRuntime.Redstone;
using UnityEngine;
using Talmenix.CodingTools;
using Talmenix.Uno;

namespace Main.ELLAZA.Scenes.SleepScene
{
    public class SleepControl : CommonSComp
    {
        public Camera MAINCAM;
        
        public GameObject SoakedMilkPowder;
        private SEntity _soakedMilkPowderEntity;
        private SoakedMilkPowder _soakedMilkPowder;
        public GameObject CoaxSleep;
        private SEntity _coaxSleepEntity;
        private CoaxSleep _coaxSleep;
        
       
        
        private MeshRenderer[] _meshRenderers;

        private List<Material> _materials;

        private NowSleepItem _currentSleepItem;

        /// <summary>
        /// Setting the same value again does nothing, so a stage cannot be restarted by reassigning
        /// it.
        /// </summary>
        public NowSleepItem CurrentSleepItem
        {
            get => _currentSleepItem;
            set
            {
                if(_currentSleepItem!=value)
                {
                    _currentSleepItem = value;
                    OnChangeSleepItem();
                }
            }
        }


        protected override void OnAwake(params object [] args)
        {
            _materials = new List<Material>();
            _meshRenderers = SleepCommon.Ins.MainArray.GetMeshRenderer("通用", "场景");
            AudioManager.Ins.PlayBgm("bgm4", AudioPlayMode.REPLACE, true);
            _soakedMilkPowderEntity = Entity.AddChild("泡奶粉");
            SoakedMilkPowder = SleepCommon.Ins.MainData.GetGameObject("通用", "泡奶粉");
            _soakedMilkPowderEntity.UnityObject = SoakedMilkPowder;
            _soakedMilkPowder =  _soakedMilkPowderEntity.AddComp<SoakedMilkPowder>(this);
            
            _coaxSleepEntity = Entity.AddChild("哄睡觉");
            CoaxSleep = SleepCommon.Ins.MainData.GetGameObject("通用", "哄睡觉");
            _coaxSleepEntity.UnityObject = CoaxSleep;
            _coaxSleep = _coaxSleepEntity.AddComp<CoaxSleep>(this);
            
            CurrentSleepItem = NowSleepItem.奶粉;
        }

        /// <summary>
        /// Reading Renderer.materials gives this renderer its own material instances, and these are
        /// stored in _materials. Each material fades _LMMixValue to 1 over 1 s. It then swaps the
        /// night-light map into slot A, resets the mix to 0 and puts the night map in slot B, so it
        /// rests on A. Each call adds every material to the list again.
        /// </summary>
        public void ToNightWithLight()
        {
            Texture nightLightTexture = SleepCommon.Ins.MainData.GetTexture("通用", "晚上开灯贴图");
            Texture nightTexture = SleepCommon.Ins.MainData.GetTexture("通用", "晚上关灯贴图");
            for (int i = 0; i < _meshRenderers.Length; i++)
            {
                Material[] materials = _meshRenderers[i].materials;
                for (int j = 0; j < materials.Length; j++)
                {
                    Material mat = materials[j];
                    _materials.Add(mat);
                    mat.DOFloat(1f, "_LMMixValue", 1f).OnComplete(() =>
                    {
                        mat.SetTexture("_LightMapA", nightLightTexture);
                        mat.SetFloat("_LMMixValue", 0f);
                        mat.SetTexture("_LightMapB", nightTexture);
                    });
        
                }
            }
            MeshRenderer waijing = SleepCommon.Ins.MainData.GetMeshRenderer("通用", "外景");
            Texture waijingTexture = SleepCommon.Ins.MainData.GetTexture("通用", "卧室背景");
            waijing.material.SetTexture("_MainTex",waijingTexture);
        }
        
        /// <summary>
        /// This reuses the materials gathered by ToNightWithLight and fades their mix to 1, which
        /// blends toward the slot-B map. Called before ToNightWithLight, the list is empty. Called
        /// within 1 s of it, the completion callback later resets the mix to 0.
        /// </summary>
        public void ToNightNoLight()
        {
            SkinnedMeshRenderer[] skinnedMeshRenderers = SleepCommon.Ins.MainArray.GetSkinnedMeshRenderer("通用", "关灯变化物体");
            for (int i = 0; i < _materials.Count; i++)
            {
                _materials[i].DOFloat(1f, "_LMMixValue", 1f);
            }

            Color color= SleepCommon.Ins.MainData.GetColor("通用", "关灯颜色");
            for (int i=0;i<skinnedMeshRenderers.Length;i++)
            {
                Material[] materials = skinnedMeshRenderers[i].materials;
                foreach (Material material in materials)
                {
                    // The color fade acts on instanced copies of the skinned renderers' materials,
                    // so shared materials are untouched.
                    material.DOColor(color, "_Color", 1f);
                }
            }
        }
        
        private void OnChangeSleepItem()
        {
            switch(_currentSleepItem)
            {
                case NowSleepItem.奶粉:
                    // The stage objects are swapped only when Global.PlayVoice invokes PlayFun,
                    // not when the stage is set.
                    Global.PlayVoice("vYX1905003", PlayFun);

                    void PlayFun()
                    {
                        SoakedMilkPowder.SetActive(true);
                        CoaxSleep.SetActive(false);
                        
                        // Init is delayed 0.5 s after the object is activated.
                        Time.AddTimeout(this, () =>
                        {
                            _soakedMilkPowder.Init();
                        }, 0.5f, true);

                    }

                    break;
                case NowSleepItem.哄睡:
                    SoakedMilkPowder.SetActive(false);
                    CoaxSleep.SetActive(true);
                    Time.AddTimeout(this, () =>
                    {
                        _coaxSleep.Init();
                    }, 0.5f, true);
                    // The start scene loads 5 s after the final stage is set.
                    break; case NowSleepItem.完成:
                        Time.AddTimeout(this, () =>
                        {
                            Global.Ins.LoadScene("开始场景", "Loading", true, true);
                        }, 5f, true);
                   
                    break;
            }
        }
    }
}
