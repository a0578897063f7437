/*
 * Holds the class type, a message and the level-up reward for one class-up.
 */
using UnityEngine;

public class ClassUpInfo 
{
	public GlobalEnum.CLASS_TYPE classType;
	public string	msg;
	public	LevelUpReward reward;
}
