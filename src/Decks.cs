/*
 * Loads a level by name after notifying the listeners registered through the static add and remove
 * methods; two constants name the production and research levels.
 */
using System;
using UnityEngine;


public class Decks
{
	public const string PRODUCTION_DECK = "PRODUCTION";
	public const string RESEARCH_DECK = "RESEARCH";
	private static Action<string> OnChangeDeck;

	public static void AddOnChangeDeckListener(Action<string> onChangeDeck)
	{
		OnChangeDeck += onChangeDeck;
	}
	public static void RemoveOnChangeDeckListener(Action<string> onChangeDeck)
	{
		OnChangeDeck -= onChangeDeck;
	}

	public static void LoadDeckLevel(string deckLevelName)
	{
		if(OnChangeDeck != null)
		{
			OnChangeDeck(deckLevelName);
		}
		Application.LoadLevel(deckLevelName);
	}
}
