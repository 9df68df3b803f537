/*
 * Lets an NGUI item be dragged away to delete it. The first drag event clones the item as a
 * sibling and hides the original's details. Later drag events move the clone, and releasing either
 * deletes the item or animates the clone back. Drop compares the drag offset with length: at or
 * beyond it the clone is destroyed and OnDeleteAction fires, otherwise Update slides the clone
 * home and destroys it there. mIsDragging and mIsWorking together gate OnDrag, Drop and Update, so
 * a new drag is ignored while a return animation is running.
 */
using System;
using UnityEngine;

public class DeleteItemFromDelta : MonoBehaviour {
	private bool mIsDragging;
	private bool	mIsDelete;
	private bool	mIsWorking;
	
	public GameObject CopyGameObject;
	public GameObject MainGameObject;
	
	public Transform someTransform;
	
	/// <summary>
	/// Local position of the original item, captured when a drag starts; the return animation snaps
	/// each axis back to it when that axis reaches zero offset.
	/// </summary>
	public Vector3 mConstTransform;
	public float deltaDelete;
	/// <summary>
	/// Accumulated drag offset from mConstTransform, in root-adjusted units. Its magnitude is the
	/// distance that Drop and Update test, since Distance(a, a + b) equals the length of b; z stays
	/// 0 because drag deltas are Vector2.
	/// </summary>
	public float curDelta;
	public Vector3 curPosition;
	
	/// <summary>
	/// Drag distance at which releasing deletes the item. With the default 200, an offset of (120,
	/// 170), about 208, deletes the item, while (150, 0) springs back.
	/// </summary>
	public float length = 200;
	
	public Action<DeleteItemFromDelta> OnDeleteAction;

	void Start () {
		curPosition = new Vector3(0, 0, 0);
		
		MainGameObject = gameObject;
		someTransform = MainGameObject.transform;

		deltaDelete = 100;
		curDelta = 0;
		
		mIsDragging = false;
	}
	
	void Update(){
		if(mIsWorking && !mIsDragging){
			float distance = Vector3.Distance(mConstTransform, mConstTransform + curPosition);

			if(!mIsDragging && !mIsDelete && (distance > 0)){
				Vector3 newPos = someTransform.localPosition;
				
				// Moves each axis toward zero at 400 units per second, about 6.7 units a frame at
				// 60 frames per second. An axis that overshoots zero is clamped to the start
				// coordinate.
				float k = 400*Time.deltaTime;
				if(curPosition.y != 0){
					if(curPosition.y > 0){
						newPos.y -= k;
						curPosition.y -= k;
						if(curPosition.y < 0){
							newPos.y = mConstTransform.y;
							curPosition.y = 0;
						}
					}
					else if(curPosition.y < 0){
						newPos.y += k;
						curPosition.y += k;
						if(curPosition.y > 0){
							newPos.y = mConstTransform.y;
							curPosition.y = 0;
						}
					}
				}
				
				if(curPosition.x != 0){
					if(curPosition.x > 0){
						newPos.x -= k;
						curPosition.x -= k;
						if(curPosition.x < 0){
							newPos.x = mConstTransform.x;
							curPosition.x = 0;
						}
					}
					else if(curPosition.x < 0){
						newPos.x += k;
						curPosition.x += k;
						if(curPosition.x > 0){
							newPos.x = mConstTransform.x;
							curPosition.x = 0;
						}
					}
				}
				
				if(distance <= 0){
					newPos = mConstTransform;
					curPosition = new Vector3(0, 0, 0);
				}
				
				someTransform.localPosition = newPos;		
			}
			
			// distance was measured before this frame's move, so the clone is destroyed on the
			// frame after the offset reaches zero.
			if(distance <= 0){
				mIsDragging = false;
				mIsWorking = false;
				DestroyCopyGameObject();
			}
		}
	}
	
	void DestroyCopyGameObject()
	{
		if(MainGameObject.GetComponent<ModuleInfo>() != null){
			MainGameObject.GetComponent<ModuleInfo>().SetInivsibleDetail(false);	
		}
		
		NGUITools.Destroy (CopyGameObject);		
		CopyGameObject = null;
		someTransform = MainGameObject.transform;
	}
	
	void CreateCopyGameObject(){
		// Without a ModuleInfo no clone is made and someTransform stays on the original, so the
		// drag moves the original itself.
		if(MainGameObject.GetComponent<ModuleInfo>() == null){
			return;
		}
		
		CopyGameObject = NGUITools.AddChild(MainGameObject.transform.parent.gameObject, MainGameObject);
		
		if(CopyGameObject == null){
			Debug.LogError("Not create copy object");
			return;
		}
		
		CopyGameObject.transform.localScale = MainGameObject.transform.localScale;
		someTransform = CopyGameObject.transform;
		// The copy is a sibling of the original, so it starts at the original's local position.
		someTransform.localPosition = MainGameObject.transform.localPosition;
	
		
		// Removes the cloned copy of this component so the clone does not run its own drag
		// handling.
		if(CopyGameObject.GetComponent<DeleteItemFromDelta>() != null){
			Destroy(CopyGameObject.GetComponent<DeleteItemFromDelta>());
		}	

		if(MainGameObject.GetComponent<ModuleInfo>() != null){
			MainGameObject.GetComponent<ModuleInfo>().SetInivsibleDetail(true);	
			CopyGameObject.GetComponent<ModuleInfo>().SetToDragAndDrop(true);
		}
	}
	
	void OnClick(){
		
	}
	
	void Drop()
	{
		mIsDragging = false;

		{
			float distance = Vector3.Distance(mConstTransform, mConstTransform + curPosition);
			if(distance >= length){
				mIsDelete = true;
				mIsWorking = false;
				curPosition = new Vector3(0, 0, 0);
				DestroyCopyGameObject();
			}
		}
		
		if(mIsDelete == true){
			mIsDelete = false;
			
			if(OnDeleteAction != null){
				OnDeleteAction(this);
			}
		} 
	}
	
	void OnDrag(Vector2 delta)
	{
		if(mIsWorking && !mIsDragging){
			return;
		}
		
		if(!mIsDragging){
			mIsDragging = true;
			mIsWorking = true;

			
			if(curDelta == 0){
				Vector3 pos = MainGameObject.transform.localPosition;
				mConstTransform = new Vector3(pos.x, pos.y, pos.z);		
			}
			
			CreateCopyGameObject();
		}
		else
		{
			UIRoot mRoot = NGUITools.FindInParents<UIRoot>(gameObject);
			Vector3 temp = (Vector3)delta;
			// Scales the screen-pixel delta by the UIRoot's pixelSizeAdjustment so the item moves
			// with the pointer under a scaled UI root.
			Vector3 en = temp*mRoot.pixelSizeAdjustment;
			curPosition+= en;
			
			//Copy
			{
				someTransform.localPosition += en;
			}
		}
	}
	
	void OnPress (bool isPressed)
	{
		if (!isPressed && mIsDragging){
			Drop();
		}
	}
}
