// The engine's part for GameController: loads the scene, runs frames and hands typed words to the game.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

GameController game = Scene.Load();
Engine.Frame(1 / 60f);
Console.WriteLine(Status());
string line;
while((line = Console.ReadLine()) != null){
	line = line.Trim();
	if(int.TryParse(line, out int frames)){
		for(int i = 0; i < frames; i++){
			Engine.Frame(1 / 60f);
		}
	}else if(line == "Escape"){
		Input.held.Add(KeyCode.Escape);
		Engine.Frame(1 / 60f);
		Input.held.Remove(KeyCode.Escape);
	}else if(typeof(GameController).GetMethod(line, Type.EmptyTypes) is MethodInfo method){
		method.Invoke(game, null);
	}else{
		Console.WriteLine("unknown: " + line);
	}
	Console.WriteLine(Status());
}

// The state, then every object shown: active and with no disabled Behaviour, a Text with its text.
string Status () {
	var shown = GameObject.all.Where(o => o.activeSelf && o.components.OfType<Behaviour>().All(b => b.enabled))
		.Select(o => o.GetComponent<Text>() is Text text ? o.name + "=" + text.text : o.name);
	return game.currentState + " " + string.Join(" ", shown);
}

public static class Scene {
	// Builds the scene as the editor would: one object for each field, named after it.
	public static GameController Load () {
		GameObject.all.Clear();
		GameController game = (GameController)new GameObject("GameController").AddComponent(typeof(GameController));
		foreach(FieldInfo f in typeof(GameController).GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)){
			if(f.Name == "birdSelected"){
				// Start sets it.
				continue;
			}
			if(f.FieldType == typeof(GameObject)){
				f.SetValue(game, new GameObject(f.Name));
			}else if(f.FieldType.IsSubclassOf(typeof(Component))){
				f.SetValue(game, new GameObject(f.Name).AddComponent(f.FieldType));
			}else if(f.FieldType.IsSubclassOf(typeof(UnityEngine.Object))){
				// A clip is named as its sound file: audioClipPoint is "point".
				UnityEngine.Object clip = (UnityEngine.Object)Activator.CreateInstance(f.FieldType);
				clip.name = f.Name.Substring(f.FieldType.Name.Length).ToLower();
				f.SetValue(game, clip);
			}
		}
		game.medals = Enumerable.Range(0, 4).Select(i => (Image)new GameObject("medals" + i).AddComponent(typeof(Image))).ToArray();
		game.player.AddComponent(typeof(Player));
		new GameObject("pipe").AddComponent(typeof(Pipe));
		new GameObject("pipe").AddComponent(typeof(Pipe));
		game.startPlayerPosition = new Vector3(0, 1, 0);
		game.waitGamePlayerPosition = new Vector3(-1, 0, 0);
		// What the title screen does not show.
		foreach(GameObject o in new[]{ game.panelWait, game.panelButtons, game.panelBlackFade, game.panelHit, game.backgroundNight, game.redBird, game.blueBird }){
			o.SetActive(false);
		}
		return game;
	}
}
