/*
 * Defines serializable inventory entries and a name/price-id pair. An item built from an id copies
 * its definition from the Context.UncleBill catalog and turns a negative catalog count into
 * int.MaxValue, which marks it as infinite.
 */
using UnityEngine;
using System;

namespace PriveLio
{
	[Serializable]
	public class InventoryItem
	{
		public string 	id;
		public string 	name;
		public int		count; 		// int.MaxValue if infinite
		public bool		consumable; // false => non-consumable, can only possed one
		
		public bool hidden;

		public InventoryItem()
		{
			id = string.Empty;	
			name = string.Empty;
			count = 0;
			consumable = false;
			hidden = true;
		}
		
		public InventoryItem(string _id)
		{
			InventoryItem origin = Context.UncleBill.GetInventoryItemByID(_id);
			// An id not found in the catalog keeps an empty name, count 0, consumable false and
			// hidden false. This constructor skips the default one, so hidden is not set to true
			// here.
			if( origin == null )
			{
				id = _id;
				return;
			}
			id = origin.id;
			name = origin.name;
			consumable = origin.consumable;
			if (origin.count<0)
				count = int.MaxValue;
			else
				count = origin.count;
			hidden = origin.hidden;
		}

		public bool IsInfinite
		{
			get {
				// Negative counts also count as infinite, which covers counts set directly without
				// the int.MaxValue mapping.
				return (count == int.MaxValue || count < 0);
			}
		}
	}
	
	[Serializable]
	public class Price
	{
		public string name;
		public string priceID;
	}
}
