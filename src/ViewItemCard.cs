/*
 * Shows one item as a card that either spins its Circle or is dragged up into the scene. Once the
 * drag passes a threshold, a ghost copy follows the pointer and the card hides. Static events then
 * report start, movement, cancel and release with the item. All cards share these events, so
 * listeners hear every card.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class ViewItemCard : MonoBehaviour,IPointerClickHandler,IDragHandler,IBeginDragHandler,IEndDragHandler{
	public delegate void CardDraggingEventHandler(Vector2 screenPos,Item item);
	public delegate void CardItemEventHandler(Item item);
	public static event CardDraggingEventHandler OnCardStartDragIn;
	public static event CardDraggingEventHandler OnCardDraggingIn;
	public static event CardDraggingEventHandler OnCardDargInReleased;
	public static event CardItemEventHandler OnCardClicked;
	public static event CardItemEventHandler OnCardDragInCancelled;
	public Item item;
	public ViewItemCardGhost ghost;
	private Transform dragGhost;
	[HideInInspector]
	public Circle Circle;
	[HideInInspector]
	public SnapCardPoint ParentSnapCard;
	public int itemsListIndex;
	public Text title;
	public Image thumb;
	public Color SelectedColor;
	/// <summary>
	/// Set while the drag is past the threshold; it stops circle rotation and marks that a ghost
	/// and a hidden card must be restored.
	/// </summary>
	private bool dragToSceneTrashhold = false;
	private Image cardPanelImage;
	private Color unSelectedColor;
	void Start(){
		cardPanelImage=GetComponent<Image>();
		unSelectedColor=cardPanelImage.color;
		InitByItem ();
	}
	private void InitByItem(){
		if(item != null){
			title.text = item.ItemName;
			if(item.Icon != null){
				thumb.sprite = item.Icon;
			}
		}else{
			Debug.LogError("no item");
		}

	}
	public void Select(){

		cardPanelImage.color=SelectedColor;
		// The snap card moves to the end of its siblings, so the UI draws it above the others.
		ParentSnapCard.transform.SetAsLastSibling ();
	}
	public void Deselect(){

		cardPanelImage.color=unSelectedColor;

	}
	#region IDragHandler
	public void OnDrag(PointerEventData eventData){
		if (!dragToSceneTrashhold) {
			Circle.Rotate(eventData);
		}
		// Both tests must pass: above 200 pixels from the screen bottom and more than 100 pixels
		// above the press point. A press at 150 passes at 260, but at 240 the rise is 90, and any
		// ghost is cancelled.
		if (eventData.position.y > 200f) {		
			if((eventData.position.y - eventData.pressPosition.y)>100f){
				// The flag is still false on the first frame past the threshold, so only one ghost
				// is made per crossing.
				if (!dragToSceneTrashhold) {
					ViewItemCardGhost cg=Instantiate(ghost);
					cg.thumb.sprite=thumb.sprite;
					cg.title.text=title.text;
					dragGhost=cg.transform;
					dragGhost.SetParent(this.transform.parent.parent.parent);
					if (OnCardStartDragIn != null) {
						OnCardStartDragIn (eventData.position, item);
					}
					// Alpha zero hides the card while the ghost stands in for it.
					cardPanelImage.color=new Color(1,1,1,0);
				}
				if (dragGhost != null) {
					dragGhost.position=eventData.position;
				}
				dragToSceneTrashhold = true;
				if (OnCardDraggingIn != null) {
					OnCardDraggingIn (eventData.position, item);
				}
			} else {
				if(dragToSceneTrashhold){
					GhostToNormal();
					if (OnCardDragInCancelled != null) {
						OnCardDragInCancelled (item);
					}
				}
				dragToSceneTrashhold = false;
			}
		} else {
			if(dragToSceneTrashhold){
				GhostToNormal();
				if (OnCardDragInCancelled != null) {
					OnCardDragInCancelled (item);
				}
			}
			dragToSceneTrashhold = false;
		}

	}
	private void GhostToNormal(){
		if(dragGhost != null){
			Destroy(dragGhost.gameObject);
		}
		cardPanelImage.color=unSelectedColor;

	}
	#endregion

	#region IBeginDragHandler
	//开始拖拽的时候调用 
	public void OnBeginDrag(PointerEventData eventData){
		Circle.ResetLowDownCounter ();
	}
	#endregion

	#region IEndDragHandler
	//结束拖拽的时候调用 
	public void OnEndDrag(PointerEventData eventData){
		Circle.RestartLowDownCounter ();
		// Release is reported only if the drag ended past the threshold; otherwise the drag just
		// ends.
		if(dragToSceneTrashhold){
			GhostToNormal();
			if (OnCardDargInReleased != null) {
				OnCardDargInReleased (eventData.position, item);
			}
			dragToSceneTrashhold = false;
		}
	}
	#endregion

	#region IPointerClickHandler
	public void OnPointerClick(PointerEventData eventData){
		if (OnCardClicked != null) {
			OnCardClicked (item);
		}
	}
	#endregion
}
