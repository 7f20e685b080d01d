/*
 * Base component that gives SComp subclasses Unity-style lifecycle hooks and shortcuts. Awake
 * caches the entity's GameObject and Transform, then calls OnAwake, Start and OnEnable in that
 * order. The enabled setter calls OnEnable or OnDisable only when the value actually changes.
 * Dispose calls OnDisable and stops the tip before base disposal. StartCommonTip runs a coroutine
 * on the shared MyCoroutine singleton that calls an action after a first delay and then again
 * after every repeat delay.
 */
using System;
using System.Collections;
using UnityEngine;
using ILRuntime.Redstone;
using Talmenix.CodingTools;

namespace Main.ELLAZA.Scenes
{
	public class CommonSComp : SComp
	{
		private Transform _scompTransform;
		private GameObject _scompGameObject;
		private bool _enabled;

		private Coroutine _commonTipCoroutine;

		/// <summary>
		/// Hides the inherited member and throws with the entity id instead of returning null when
		/// Awake found no UnityObject.
		/// </summary>
		public new Transform transform
		{
			get
			{
				if (_scompTransform == null)
				{
					throw new NullReferenceException("当前SEntity组件:" + Entity.id + "的transform为空!");
				}

				return _scompTransform;
			}
			private set
			{
				_scompTransform = value;
			}
		}

		public new GameObject gameObject
		{
			get
			{
				if (_scompGameObject == null)
				{
					throw new NullReferenceException("当前SEntity组件:" + Entity.id + "的gameObject为空!");
				}

				return _scompGameObject;
			}
			private set
			{
				_scompGameObject = value;
			}
		}

		public bool enabled
		{
			get
			{
				return _enabled;
			}
			set
			{
				// Setting the same value again does nothing, so each hook fires only on a real
				// transition.
				if (_enabled != value)
				{
					_enabled = value;
					if (_enabled)
					{
						OnEnable();
					}
					else
					{
						OnDisable();
					}
				}
			}
		}


		/// <summary>
		/// Order is OnAwake, Start, then OnEnable; _enabled is set true first without going through
		/// the setter, so OnEnable runs exactly once here.
		/// </summary>
		protected override void Awake(object[] args)
		{
			if (Entity.UnityObject != null)
			{
				transform = Entity.UnityObject.transform;
				gameObject = Entity.UnityObject;
			}

			_enabled = true;

			OnAwake(args);

			Start(args);

			OnEnable();
		}

		protected virtual void OnAwake(object[] args)
		{
		}

		protected virtual void Start(object[] args)
		{

		}

		protected virtual void OnEnable()
		{
		}

		protected virtual void OnDisable()
		{
		}

		public override void Dispose()
		{
			OnDisable();
			StopCommonTip();

			base.Dispose();
		}

		public void StartCommonTip(float startWait, float reStartWait, Action action)
		{
			// Stopping first keeps at most one tip coroutine running per component.
			StopCommonTip();

			_commonTipCoroutine = MonoSingleton<MyCoroutine>.Ins.StartCoroutine(CommonTip(startWait, reStartWait, action));
		}

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		public void AddTimeout(Action action, float seconds)
		{
			// Registers the timeout with this component as its owner; SceneLoad.OnDown calls
			// Time.Remove(this) to drop pending ones.
			Time.AddTimeout(this, action, seconds);
		}

		public void StopCommonTip()
		{
			if (_commonTipCoroutine != null)
			{
				MonoSingleton<MyCoroutine>.Ins.StopCoroutine(_commonTipCoroutine);
			}
		}

		private IEnumerator CommonTip(float startWait, float reStartWait, Action action)
		{
			yield return Yielders.GetWaitForSeconds(startWait);

			// Repeats until StopCommonTip or Dispose stops it; a null action just keeps waiting.
			while (true)
			{
				if (action != null)
					action();

				yield return Yielders.GetWaitForSeconds(reStartWait);
			}
		}
	}
}
