/*
 * Holds one animal's id, kind, cell and last block, and its constructor sets the food name it eats
 * from its kind; food stays null for any other kind value.
 */
using UnityEngine;

public class Animal {

	public enum Type
    {
		MOUSE,
		PIG,
		DUCK,
		RABBIT
	};

	public Type type = Type.MOUSE;
	public int id;
	public int cell;
	public int last_block;
	public string food;

	public Animal(int _id, Type _type, int _cell, int _last_block) {

		id = _id;
		type = _type;
		
		cell = _cell;
		last_block = _last_block;

		if(type == Type.MOUSE) {
			food = "CHEESE";
		} else if(type == Type.PIG) {	
			food = "RADISH";
		} else if(type == Type.DUCK) {
			food = "FISH4";
		}else if(type == Type.RABBIT) {
			food = "CARROT";
		}
	}
}
