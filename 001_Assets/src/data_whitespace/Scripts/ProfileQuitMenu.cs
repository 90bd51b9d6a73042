using UnityEngine;

// class ProfileQuitMenu
public class ProfileQuitMenu : MonoBehaviour 
{
}
