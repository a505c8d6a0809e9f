/*
 * Translates UI text into Russian when the device language is Russian. Start rewrites labels
 * inside the menus held by the ScreenController on the same GameObject, finding each label by its
 * child name. For other languages the text already set in the scene stays as it is. createTutorial
 * returns the tutorial messages in Russian or English, in a fixed order.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;

public class LanguageController : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// The enum name is compared as a string, so only SystemLanguage.Russian matches, and every
		// other language keeps the scene's text.
		if(Application.systemLanguage.ToString().Equals("Russian")) {
			// Each lookup needs a ScreenController on this GameObject and a child with the given
			// name that holds a Text component.
			SFun.getChildGameObject(this.GetComponent<ScreenController>().soundMenu, "record_text").GetComponent<Text>().text = "Рекорд:";
			SFun.getChildGameObject(this.GetComponent<ScreenController>().endGame, "share_best_text").GetComponent<Text>().text = "Лучший результат";
			SFun.getChildGameObject(this.GetComponent<ScreenController>().recordMenu, "record_best").GetComponent<Text>().text = "Лучший результат:";
			SFun.getChildGameObject(this.GetComponent<ScreenController>().recordMenu, "record_best_km").GetComponent<Text>().text = "Лучшее расстояние:";
			SFun.getChildGameObject(this.GetComponent<ScreenController>().recordMenu, "record_best_sum").GetComponent<Text>().text = "Суммарный результат:";
		} else {
			
		}
	}

	/// <summary>
	/// Both branches add eleven messages in matching order, so a given index means the same
	/// tutorial step in either language.
	/// </summary>
	public List<String> createTutorial() {
		List<String> list = new List<String>();

		if(Application.systemLanguage.ToString().Equals("Russian")) {
			list.Add("Запусти двигатели");
			list.Add("Направляй самолет, управляя штурвалом");
			list.Add("Увеличивай скорость, направляя рычаг вверх");
			list.Add("Не забудь убрать шасси!");
			list.Add("Следи за показателями приборов");
			list.Add("Пролетай сквозь квадраты контрольных точек, чтобы пополнить запас топлива");
			list.Add("Топливо на исходе!");
			list.Add("Опасная высота! Самолет не может лететь выше 15000 м!");
			list.Add("Опасная высота! Направь штурвал вверх, чтобы не разбиться!");
			list.Add("Продолжи полет, посмотрев видео-рекламу!");
			list.Add("Расскажи друзьям о своем рекорде!");
		} else {
			list.Add("Get engines");
			list.Add("Control the aircraft by directing the helm");
			list.Add("Increase the speed, guiding the lever up");
			list.Add("Don't forget to gear up!");
			list.Add("Watch the performance of devices");
			list.Add("Fly through squares the checkpoints to replenish fuel");
			list.Add("Low on fuel!");
			list.Add("Dangerous height! The plane can't fly above 15,000 m!");
			list.Add("Dangerous height! Put the helm up, so as not to break!");
			list.Add("Long flight by watching video ads!");
			list.Add("Tell your friends about your record!");
		}

		return list;
	}
}
