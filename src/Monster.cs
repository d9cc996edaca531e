using UnityEngine;

/// <summary>
/// The stats of one kind of monster, as MonsterActivity lists them. A monster's stat at a level is
/// base + level * increment.
/// </summary>
public class Monster {

	/// <summary>
	/// Each name is also the name of the monster's template under /Templates. The order is the
	/// order MonsterActivity lists them in.
	/// </summary>
	public enum type
	{
		CATBAT,
		THE_EYE,
		RATON,
		RED_MORLA,
		BLUE_MORLA,
		EARTH_MORLA,
		CHAMAL,
		SNOW_CHAMAL,
		WOLFIE,
		SNOW_WOLFIE,
		PIRANHA,
		BLUE_PIRANHA,
		RED_PIRANHA,
		SCORP,
		BLUE_SCORP,
		WHITE_SCORP,
		LIGHT_GUARDIAN,
		SHADOW_GUARDIAN,
		WOOD_SOUL,
		BONE_SOUL,
		BLACK_SOUL,
		MUMMY,
		BIG_MUMMY,
		AMPH_EYE,
		GIANT_BEE,
		BUN,
		CARROT,
		BUG,
		PLANT,
		GHOST,
		ANT,
		CRAB,
		GOBL,
		DEMON,
		CARNIVOROUS,
		SPIDER,
		BOSS1,
		BOSS2,
		BOSS3,
		BOSS4,
		KANGE
	};

	public type monster_type;
	public int HP, i_HP;
	public int EP, i_EP;
	public int attack, i_attack;
	public int physic_def, i_physic_def;
	public int magic_def, i_magic_def;
	public int speed, i_speed;
	/// <summary>
	/// Indices into SkillActivity.skills. Never empty.
	/// </summary>
	public int[] Skills_id;

	/// <summary>
	/// HP and EP are the first two (base, increment) pairs after the leading value; the next four
	/// pairs are attack, physic_def, magic_def and speed.
	/// </summary>
	public Monster(type _monster_type, int _p1, int _HP, int _i_HP, int _EP, int _i_EP, int _attack, int _i_attack,
		int _physic_def, int _i_physic_def, int _magic_def, int _i_magic_def, int _speed, int _i_speed,
		int _p14, int _p15, Params.element _element, bool _flag)
	{
		monster_type = _monster_type;
		HP = _HP;
		i_HP = _i_HP;
		EP = _EP;
		i_EP = _i_EP;
		attack = _attack;
		i_attack = _i_attack;
		physic_def = _physic_def;
		i_physic_def = _i_physic_def;
		magic_def = _magic_def;
		i_magic_def = _i_magic_def;
		speed = _speed;
		i_speed = _i_speed;
	}

	public void setSkills(int[] _skills_id)
	{
		Skills_id = _skills_id;
	}
}
