/*
 * Declares enums for item exchange kinds, price currencies and line offset placement.
 */
using UnityEngine;

namespace PriveLio {
	public enum ItemType {
		Coin2Item,
		Action2Coin,
		Cash2Coin,
		Cash2Item,
        Action2Item,
	}

	public enum PriceType {
		Coin,
		Cash,
        Action
	}

	public enum LineOffset {
		Centered,
		Inner,
		Outer,
	}
}
