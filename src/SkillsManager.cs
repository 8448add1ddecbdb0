/*
 * Holds skill buff definitions and two active skill slots, and finds the Player's PlayerManager
 * when StartSkills is called.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class SkillsManager : MonoBehaviour {
	public skillBuff[] skills;
	public skillBuff activeSkill1;
	public skillBuff activeSkill2;

	private PlayerManager playermanager;

	public void StartSkills(){
		// Needs a Player-tagged object with a PlayerManager.
		playermanager = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerManager>();
		if(activeSkill1!=null){

		}
		else if(activeSkill2!=null){

		}
	}

	void SelectSkillType(skillID ID){
		switch(ID){
		case skillID.attackBoost:
			break;
		case skillID.lessDamage:
			break;
		case skillID.healthPotionExtra:
			break;
		case skillID.faster:
			break;
		case skillID.doubleseed:
			break;
		case skillID.extraSilverCoin:
			break;
		}
	}

	void AttackBoost(){

	}

	void LessDamage(){

	}

	void Faster(){

	}

}

/// <summary>
/// Inspector-editable record for one skill: name, description, image and its skillID.
/// </summary>
[Serializable]
public class skillBuff
{
	[SerializeField]
	public string name;
	[SerializeField]
	public string description;
	[SerializeField]
	public Image image;
	[SerializeField]
	public skillID skillID;
}
