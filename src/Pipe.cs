using UnityEngine;

// A pipe of the course; GameController only finds and hides them.
public class Pipe : MonoBehaviour {
}
