/*
 * Base for a paged ScrollRect that snaps to the nearest page after a drag. Subclasses fill
 * pageListHori or pageListVert with normalized page positions in SetPageInfo and may override the
 * empty button and start hooks. While a drag is under way Update does nothing. When a drag ends,
 * OnEndDrag picks the closest page, and each frame Update eases the scroll position toward it. The
 * toLeft and toRight arrows are found by global object name; they are hidden during a drag and one
 * of them is shown afterwards.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace EvriDor.Managers
{
public class ScrollViewManager : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{

	protected List<float> pageListHori = new List<float>();//横向的页脚表
	protected List<float> pageListVert = new List<float>();//纵向的页脚表
	protected ScrollRect rect;//面板
	protected float targethorizontal;//横向目标
	protected float targetvertical;//纵向目标
	private float smooting = 4;//平滑度
	protected bool isHor = true;//是否为横向
	private bool isDrag = true;//是否滑动

	private GameObject toLeft;
	private GameObject toRight;
	// 初始化组件
	void Start()
	{
		SetPageInfo();
		// Starting with isDrag true keeps Update from easing toward an unset target of 0 before
		// the first drag ends.
		isDrag = true;
		//找到这个界面的滚动视图
		rect = transform.GetComponent<ScrollRect>();
		toLeft = GameObject.Find("toLeft");
		toRight = GameObject.Find("toRight");
		MoveContentPosAtStart();
	}

	public virtual void MoveContentPosAtStart()
	{

	}

	public virtual void MoveContentPosWithLeftBtn()
	{

	}

	public virtual void MoveContentPosWithRigthBtn()
	{

	}

	//滑动界面进行匀速滑动
	void Update()
	{
		if (!isDrag)
		{
			if (isHor)
			{
				// Each frame moves a fraction of the remaining distance, easing out without ever
				// landing exactly. At 60 fps that is about 4/60, or 6.7%, per frame.
				rect.horizontalNormalizedPosition = Mathf.Lerp(rect.horizontalNormalizedPosition, targethorizontal, Time.deltaTime * smooting);
			}
			else
			{
				rect.verticalNormalizedPosition = Mathf.Lerp(rect.verticalNormalizedPosition, targetvertical, Time.deltaTime * smooting);
			}
		}
	}

	// 设置每一页的位置
	// 需要子类override
	public virtual void SetPageInfo()
	{

	}
	//开始时
	public void OnBeginDrag(PointerEventData eventData)
	{
		isDrag = true;
		toLeft.SetActive(false);
		toRight.SetActive(false);
	}
	//结束时
	public void OnEndDrag(PointerEventData eventData)
	{
		//如果不在拖拽
		isDrag = false;
		int targetIndex = 0;
		if (isHor)
		{
			float currentPos = rect.horizontalNormalizedPosition;

			// 找出现在的index
			float minDistance = Mathf.Abs(pageListHori[targetIndex] - currentPos);

			// Picks the page nearest the current position; a tie keeps the earlier page because
			// the test uses a strict <. Example: pages 0, 0.5 and 1 with the position at 0.7 give
			// distances 0.7, 0.2 and 0.3, so page 1 is chosen.
			for (int i = 1; i < pageListHori.Count; i++)
			{
				float distance = Mathf.Abs(pageListHori[i] - currentPos);
				if (distance < minDistance)
				{
					targetIndex = i;
					minDistance = distance;
				}
			}
			targethorizontal = pageListHori[targetIndex];
		}
		else
		{
			float currentPos = rect.verticalNormalizedPosition;
			float minDistance = Mathf.Abs(pageListVert[targetIndex] - currentPos);
			for (int i = 0; i < pageListVert.Count; i++)
			{
				float distance = Mathf.Abs(pageListVert[i] - currentPos);
				if (distance < minDistance)
				{
					targetIndex = i;
					minDistance = distance;
				}
			}
			targetvertical = pageListVert[targetIndex];
		}

		// Page 0 shows only the right arrow; any other page shows only the left arrow.
		if (targetIndex == 0)
		{
			toRight.SetActive(true);
		}
		else
		{
			toLeft.SetActive(true);
		}
	}

	public int GetCurrPosIndex()
	{
		int targetIndex = 0;
		if (isHor)
		{
			for (int i = 0; i < pageListHori.Count; i++)
			{
				// Exact float equality holds because the target was copied from this list. If
				// nothing matches, as before any drag has ended, the method returns 0.
				if (pageListHori[i] == targethorizontal)
				{
					return i;
				}
			}
		}
		else
		{
			for (int i = 0; i < pageListVert.Count; i++)
			{
				if (pageListVert[i] == targetvertical)
				{
					return i;
				}
			}
		}

		return targetIndex;
	}
}
}
