/*
 * Records an equippable entry ordered for later delivery, with its arrival time and price taken
 * from the entry's delivery tier and the shared tuning data. The first constructor starts the wait
 * now; the second keeps a given arrival time but still recomputes the price from current tuning.
 * IsDelivered compares the local clock with that stored time.
 */
using System;
using UnityEngine;

public class BackOrderedItemData
{
	public BackOrderedItemData(EquippableEntry entry)
	{
		this.entry = entry;
		this.deliveryTime = this.GetDeliveryTime();
		this.deliveryPrice = this.GetDeliveryPrice();
	}

	public BackOrderedItemData(EquippableEntry entry, DateTime deliveryTime)
	{
		this.entry = entry;
		this.deliveryTime = deliveryTime;
		this.deliveryPrice = this.GetDeliveryPrice();
	}

	private DateTime GetDeliveryTime()
	{
		// A tier outside T1–T5 keeps the T1 wait.
		int minutes = GameManager.tuningData.Time_ToDeliverT1;
		switch (this.entry.deliveryTime)
		{
		case DeliveryTime.T1:
			minutes = GameManager.tuningData.Time_ToDeliverT1;
			break;
		case DeliveryTime.T2:
			minutes = GameManager.tuningData.Time_ToDeliverT2;
			break;
		case DeliveryTime.T3:
			minutes = GameManager.tuningData.Time_ToDeliverT3;
			break;
		case DeliveryTime.T4:
			minutes = GameManager.tuningData.Time_ToDeliverT4;
			break;
		case DeliveryTime.T5:
			minutes = GameManager.tuningData.Time_ToDeliverT5;
			break;
		}
		// Uses local time; for example, a 30-minute tier ordered at 10:00 arrives at 10:30.
		return DateTime.Now.AddMinutes(minutes);
	}

	private int GetDeliveryPrice()
	{
		// A tier outside T1–T5 keeps the T1 price.
		int result = GameManager.tuningData.Price_ToDeliverT1;
		switch (this.entry.deliveryTime)
		{
		case DeliveryTime.T1:
			result = GameManager.tuningData.Price_ToDeliverT1;
			break;
		case DeliveryTime.T2:
			result = GameManager.tuningData.Price_ToDeliverT2;
			break;
		case DeliveryTime.T3:
			result = GameManager.tuningData.Price_ToDeliverT3;
			break;
		case DeliveryTime.T4:
			result = GameManager.tuningData.Price_ToDeliverT4;
			break;
		case DeliveryTime.T5:
			result = GameManager.tuningData.Price_ToDeliverT5;
			break;
		}
		return result;
	}

	public bool IsDelivered()
	{
		return DateTime.Now >= this.deliveryTime;
	}

	public EquippableEntry entry;

	public DateTime deliveryTime;

	public bool isNewlyDelivered;

	/// <summary>
	/// Both constructors overwrite this initial 1.
	/// </summary>
	public int deliveryPrice = 1;
}
