// Stands in for Vuforia's trackable events: a printed card, by number, that the camera finds or loses.
using System;
using System.Collections.Generic;

namespace Vuforia
{
	/// <summary>
	/// One per card number. Handlers subscribe to Found and Lost; the host (the Player's
	/// `track N` / `lose N`) raises them through Track and Lose.
	/// </summary>
	public class Trackable
	{
		private static readonly Dictionary<int, Trackable> cards = new Dictionary<int, Trackable>();

		public readonly int Number;
		public bool IsTracked { get; private set; }
		public event Action Found;
		public event Action Lost;

		private Trackable(int number)
		{
			Number = number;
		}

		/// <summary>The trackable of card number, made on first use.</summary>
		public static Trackable Card(int number)
		{
			Trackable t;
			if (!cards.TryGetValue(number, out t))
			{
				t = new Trackable(number);
				cards[number] = t;
			}
			return t;
		}

		/// <summary>The camera finds card number; false when no handler listens to it.</summary>
		public static bool Track(int number)
		{
			return Card(number).RaiseFound();
		}

		/// <summary>The camera loses card number; false when no handler listens to it.</summary>
		public static bool Lose(int number)
		{
			return Card(number).RaiseLost();
		}

		public bool RaiseFound()
		{
			IsTracked = true;
			Action handlers = Found;
			if (handlers == null) return false;
			handlers();
			return true;
		}

		public bool RaiseLost()
		{
			IsTracked = false;
			Action handlers = Lost;
			if (handlers == null) return false;
			handlers();
			return true;
		}
	}
}
