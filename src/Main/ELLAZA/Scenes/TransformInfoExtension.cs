/*
 * Extension methods that tween a Transform to a named layout stored in transform-info tables, in
 * local or world space. Both GOPMove overloads and GOPSMove pass a null move node to the private
 * LocalMove or LocalSpeedMove. Those look up the target layout, can first snap the transform to a
 * named start layout, and then start rotate, scale and move tweens that share one duration and
 * ease. Only the move tween is returned, so callbacks chained on it follow the position tween
 * while rotation and scale run alongside. GOPSMove differs only in making all three tweens
 * speed-based.
 */
using DG.Tweening;
using UnityEngine;
using Talmenix.CodingTools;

namespace Main.ELLAZA.Scenes
{
	public static class TransformInfoExtension
	{
		/// <summary>
		/// string.Empty as fromDesc skips the snap, so the tween starts from the current pose.
		/// </summary>
		public static Tweener GOPMove(this Transform tf, string toDesc, float moveTime = 0.3f, Ease ease = Ease.Unset, bool isWorldPosition = false)
		{
			//如果是需要移动节点就不吧移动节点传过去 因为从transform_info表来的都是节点本身的移动
			return tf.LocalMove(null, toDesc, moveTime, string.Empty, ease, isWorldPosition);
		}

		/// <summary>
		/// Every tween is SetSpeedBased, so DOTween treats moveTime as units per second rather than
		/// seconds, and larger values finish sooner.
		/// </summary>
		public static Tweener GOPSMove(this Transform tf, string toDesc, float moveTime = 0.3f, Ease ease = Ease.Unset, bool isWorldPosition = false)
		{
			return tf.LocalSpeedMove(null, toDesc, moveTime, string.Empty, ease, isWorldPosition);
		}

		/// <summary>
		/// Snaps to fromDesc first, so the tween always plays from that layout wherever the
		/// transform was before.
		/// </summary>
		public static Tweener GOPMove(this Transform tf, string fromDesc, string toDesc, float moveTime = 0.3f, Ease ease = Ease.Unset, bool isWorldPosition = false)
		{
			//如果是需要移动节点就不吧移动节点传过去 因为从transform_info表来的都是节点本身的移动
			return tf.LocalMove(null, toDesc, moveTime, fromDesc, ease, isWorldPosition);
		}

		private static Tweener LocalMove(this Transform tf, Transform moveObj, string toDesc, float moveTime, string fromDesc, Ease ease = Ease.Unset, bool isWorldPosition = false)
		{
			//如果有fromDesc就直接 取出fromDesc 直接用
			TransformInfo.Information toTransformInformation = null;
			LocalTransformInfo.Information toLocalTransformInformation = null;
			// The target is read from tf before any snap or node swap; only the table for the
			// chosen space is queried, and the other variable stays null.
			if (isWorldPosition)
			{
				toTransformInformation = tf.GetTransformInformation(toDesc);
			}
			else
			{
				toLocalTransformInformation = tf.GetLocalTransformInformation(toDesc);
			}

			// A null or empty fromDesc keeps the current pose as the starting point.
			if (!string.IsNullOrEmpty(fromDesc))
			{
				//把当前物体设置到来源的transform信息
				if (isWorldPosition)
				{
					tf.SetTransformInfo(fromDesc);
				}
				else
				{
					tf.SetLocalTransformInfo(fromDesc);
				}
			}

			//如果有移动节点就把移动节点传过来然后让当前物体动转移到动节点上 最后tween到toDesc  不然就只是当前物体动
			if (moveObj != null)
			{
				tf = moveObj;
			}

			if (isWorldPosition)
			{
				// RotateMode.Fast takes the shorter way round, so going from 350° to 10° turns 20°
				// rather than 340°.
				tf.DORotate(toTransformInformation.eulerAngles, moveTime, RotateMode.Fast).SetEase(ease);
				// Both branches tween localScale, because Unity's world scale (lossyScale) is
				// read-only.
				tf.DOScale(toTransformInformation.localScale, moveTime).SetEase(ease);
				return tf.DOMove(toTransformInformation.position, moveTime).SetEase(ease);
			}
			else
			{
				tf.DOLocalRotate(toLocalTransformInformation.localEulerAngles, moveTime, RotateMode.Fast).SetEase(ease);
				tf.DOScale(toLocalTransformInformation.localScale, moveTime).SetEase(ease);
				return tf.DOLocalMove(toLocalTransformInformation.localPosition, moveTime).SetEase(ease);
			}
		}

		private static Tweener LocalSpeedMove(this Transform tf, Transform moveObj, string toDesc, float moveTime, string fromDesc, Ease ease = Ease.Unset, bool isWorldPosition = false)
		{
			//如果有fromDesc就直接 取出fromDesc 直接用
			TransformInfo.Information toTransformInformation = null;
			LocalTransformInfo.Information toLocalTransformInformation = null;
			if (isWorldPosition)
			{
				toTransformInformation = tf.GetTransformInformation(toDesc);
			}
			else
			{
				toLocalTransformInformation = tf.GetLocalTransformInformation(toDesc);
			}

			if (!string.IsNullOrEmpty(fromDesc))
			{
				//把当前物体设置到来源的transform信息
				if (isWorldPosition)
				{
					tf.SetTransformInfo(fromDesc);
				}
				else
				{
					tf.SetLocalTransformInfo(fromDesc);
				}
			}

			//如果有移动节点就把移动节点传过来然后让当前物体动转移到动节点上 最后tween到toDesc  不然就只是当前物体动
			if (moveObj != null)
			{
				tf = moveObj;
			}

			if (isWorldPosition)
			{
				// Same steps as LocalMove, but SetSpeedBased makes each tween's length depend on
				// the distance to cover.
				tf.DORotate(toTransformInformation.eulerAngles, moveTime, RotateMode.Fast).SetEase(ease).SetSpeedBased();
				tf.DOScale(toTransformInformation.localScale, moveTime).SetEase(ease).SetSpeedBased();
				return tf.DOMove(toTransformInformation.position, moveTime).SetEase(ease).SetSpeedBased();
			}
			else
			{
				tf.DOLocalRotate(toLocalTransformInformation.localEulerAngles, moveTime, RotateMode.Fast).SetEase(ease).SetSpeedBased();
				tf.DOScale(toLocalTransformInformation.localScale, moveTime).SetEase(ease).SetSpeedBased();
				return tf.DOLocalMove(toLocalTransformInformation.localPosition, moveTime).SetEase(ease).SetSpeedBased();
			}
		}
	}
}
