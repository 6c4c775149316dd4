/*
 * Lays out the child Item entries of the buy panel as a vertical list. BuyButtonActivate is given
 * a target name. It collects the items once, sorts them and hides entries whose PlayerPrefs keys
 * or premium thresholds mark them as no longer needed. The remaining entries are stacked
 * itemHeight apart, going down from y = 0.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Items : MonoBehaviour
{
	public float itemHeight;
	public Item topItem;

	private List<Item> items;
	private UIScrollView dragPanel;
	private bool initialized;
	
	private void Init()
	{
		if (initialized)
		{
			return;
		}
		initialized = true;
		
		items = new List<Item>(GetComponentsInChildren<Item>());
		dragPanel = transform.parent.GetComponent<UIScrollView>();
	}
	
	private void Sort(string target)
	{
		// Ordering: topItem comes first, then the item whose GameObject name equals target, then
		// all others by string.Compare on name.
		items.Sort((xa, xb) =>
		{
			if (xa == topItem)
			{
				return -1;
			}
			if (xb == topItem)
			{
				return 1;
			}
			
			if (xa.name == target)
			{
				return -1;
			}
			if (xb.name == target)
			{
				return 1;
			}
			
			return string.Compare(xa.name, xb.name);
		});
	}
	
	private void BuyButtonActivate(string target)
	{
		Init();
		
		// An empty target turns every item off and skips the sort, because active stays false.
		bool active = target.Length > 0;
		if (active)
		{
			Sort(target);
		}
		
		// premium counts the items whose itemID is already stored as a PlayerPrefs key.
		int premium = 0;
		foreach (Item item in items)
		{
			if (PlayerPrefs.HasKey(item.itemID))
			{
				++premium;
			}
		}
		
		dragPanel.ResetPosition();
		bool hide = false;
		float yy = 0.0f;
		foreach (Item item in items)
		{
			if (!active)
			{
				//no-op
			}
			else if (item.premiumPackTheresold > 0)
			{
					// Example: a threshold of 3 with 3 stored keys hides the pack. With only 2
					// stored keys it stays visible.
					hide = premium >= item.premiumPackTheresold;
			}
			else
			{
				hide = PlayerPrefs.HasKey(item.itemID);
			}
			
			item.gameObject.SetActive(active && !hide);
			if (item.gameObject.activeSelf)
			{
				Vector3 p = item.transform.localPosition;
				p.y = yy;
				item.transform.localPosition = p;
				// Example: with itemHeight 100 the visible items sit at y 0, -100 and -200. Hidden
				// items do not advance yy.
				yy -= itemHeight;
			}
		}
		dragPanel.ResetPosition();
	}
}
