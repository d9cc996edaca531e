using UnityEngine;

namespace XmlUtilities
{
	/// <summary>
	/// One magic skill of SkillActivity's list; its index in that list is the id monsters use.
	/// Its effects last Params.COURAGE_TIME.
	/// </summary>
	public class Skill {

		public string key;
		public int energy_pt;
		public bool b_affect_me;

		/// <summary>
		/// Arguments are name, mana cost, duration, ally target (the monster itself) and element.
		/// </summary>
		public Skill(string _key, int _energy_pt, int _duration, bool _b_affect_me, Params.element _element)
		{
			key = _key;
			energy_pt = _energy_pt;
			b_affect_me = _b_affect_me;
		}
	}
}
