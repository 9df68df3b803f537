using UnityEngine;
using System.Collections.Generic;
using Net.Galreto.Warbots.Logger;

/// <summary>
/// Two-level list inside a UITable: groups, with the clicked group's children added below them. It
/// reports the selected group and item.
/// </summary>
public class ContentItems : MonoBehaviour
{
	public GameObject ContentItemPrefab;
	public UIDraggablePanel Panel;

	private UITable _container;

	private string BaseTop = "list_active_00";
	private string SelectedTop = "list_select_00";

	private string BaseBottom = "list_main_01";
	private string SelectedBottom = "list_select_01";
	
	private Dictionary<string, List<string>> _items = new Dictionary<string, List<string>>();
	private ContentItem _prevSelectedTop;
	private ContentItem _prevSelectedBottom;
	private List<GameObject> _bottomItems = new List<GameObject>();

	public System.Action<string> OnItemSelect;
	public System.Action<string, string> OnFullItemSelect;

	/// <summary>
	/// The keys are group ids, each mapped to its child ids. An empty child list makes the group
	/// itself selectable.
	/// </summary>
	public void Init(Dictionary<string, List<string>> items)
	{
		//идентифицируем контейнер и перематываемую панель
		_container = GetComponent<UITable>();

		//чистим если что-то было
		Clear();

		//запоминаем то, что пришло
		_items = items;
		//заполняем котейнер объектами группами
		
		foreach (string key in items.Keys)
		{
			GameObject item = NGUITools.AddChild(_container.gameObject, ContentItemPrefab);

			item.name = key;
			//нажали на группу
			UIEventListener.Get(item).onClick = TopItemSelected;

			ContentItem current = item.GetComponent<ContentItem>();
			current.Label.text = Localization.Localize(key);
			current.Base.spriteName = BaseTop;
			current.Key = key;
		}

		// Repositions right away so the new rows are laid out before the next frame.
		_container.repositionNow = true;
		_container.Reposition();




	}
	
	//выбрали верхний айтем (группу)
	private void TopItemSelected(GameObject go)
	{
		Log.Debug("select Top");
		ContentItem newTopSelected = go.GetComponent<ContentItem>();
		string key = newTopSelected.Key;
		
		// если нажали на ту же группу,
		if(_prevSelectedTop == newTopSelected)
		{
			//ничего не делаем
			return;
		}
		//если раньше было что,
		if(_prevSelectedTop != null)
		{
			//сворачиваем
			_prevSelectedTop.Base.spriteName = BaseTop;
		}
		
		//вычислемм новый раскрытый итем
		_prevSelectedTop = newTopSelected;
		_prevSelectedTop.Base.spriteName = SelectedTop;
		
		//чистим список нижних объектов
		ClearBottomItems();

		//вычисляем ключ нового.
		key = _prevSelectedTop.Key;
		
		//чистим те, что уже были
		ClearBottomItems();
		
		//звучим
		SoundButton.PlaySound("BUTTON_SOUND_ID_1");
		
		//раскрываем список...
		if(_items[key].Count == 0)
		{
			//.. если он пуст,
			//оповещаем о том, что выбрали
			CallBackItemSelected(key);			
		}else
		{
			//.. если в нем есть какие-то айтемы
			//разварачиваем их
			ExpandItems(_prevSelectedTop.Key);
		}	
	}

	public void CallBackItemSelected(string key)
	{
		//тут отправляем id группы и id элемента

		if(OnItemSelect != null)
			OnItemSelect(key);
		if(OnFullItemSelect != null)
		{
			// The group was just set before this is called, so _prevSelectedTop is not null here;
			// the item is null when the group was chosen directly.
			OnFullItemSelect(_prevSelectedTop.Key, _prevSelectedBottom != null ? _prevSelectedBottom.Key : null) ;
		}

	}

	//удаляем дочерние айтемы
	private void ClearBottomItems()
	{
		for (int i = 0; i < _bottomItems.Count; i++)
		{
			GameObject go = _bottomItems[i];
			// Destroy is deferred to the end of the frame, so the table drops these rows only when
			// it next repositions.
			Destroy(go);
		}
		_bottomItems.Clear();
		
		//сбрасываем ранее выбанный айтем
		_prevSelectedBottom = null;
		_container.repositionNow = true;
	}
	
	//разворачиваем список-группу
	private void ExpandItems(string parentKey)
	{
		string key = parentKey;
		
		// Throws when parentKey is not a key of the current items.
		List<string> items = _items[key];
		
		foreach (string item in items)
		{
			GameObject child = NGUITools.AddChild(_container.gameObject, ContentItemPrefab);
			// Child objects are named "group_item", but Key holds the item id alone.
			child.name = key + "_" + item;
			//при нажатии на элемент списка
			UIEventListener.Get(child).onClick = BottomItemSelected;
			
			ContentItem current = child.GetComponent<ContentItem>();
			current.Label.text = Localization.Localize(item);
			current.Base.spriteName = BaseBottom;
			current.Key = item;
			
			_bottomItems.Add(child);
		}
		
		_container.repositionNow = true;
		
	}

	/// <summary>
	/// Selects a group by key as if it had been clicked; it matches item rows too if they share the
	/// key.
	/// </summary>
	public void ClickCustomItem(string name)
	{
		List<Transform> childs = _container.children;
		
		foreach (Transform child in childs)
		{
			if(child.gameObject.GetComponent<ContentItem>().Key == name)
			{
				TopItemSelected(child.gameObject);
				return;
			}
		}
	}
	
	//выбрали нижний айтем (группу)
	private void BottomItemSelected(GameObject go)
	{
		Log.Debug("select Bottom");
		ContentItem newBottomSelected = go.GetComponent<ContentItem>();
		string key = newBottomSelected.Key;
		
		// если нажали на тот же группу,
		if(_prevSelectedBottom == newBottomSelected)
		{
			//ничего не делаем
			return;
		}
		//если раньше было что,
		if(_prevSelectedBottom != null)
		{
			//сворачиваем
			_prevSelectedBottom.Base.spriteName = BaseBottom;
		}
		
		//вычислемм новый раскрытый итем
		_prevSelectedBottom = newBottomSelected;
		_prevSelectedBottom.Base.spriteName = SelectedBottom;
		
		//звоним делагату, что выбрали
		//передаем наименование айтема
		CallBackItemSelected(key);
		//звучим
		SoundButton.PlaySound("BUTTON_SOUND_ID_1");
	}

	private void Clear()
	{
		// Destroy is deferred, so indexing over childCount stays valid while the loop runs.
		for(int i = 0; i < _container.transform.childCount; i ++)
		{
			GameObject go = _container.transform.GetChild(i).gameObject;
			Destroy(go);
		}
	}
}
