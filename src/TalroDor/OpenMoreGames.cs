/*
 * Opens a fixed external web page in the browser when clicked.
 */
using UnityEngine;
namespace TalroDor
{
    public class OpenMoreGames : MonoBehaviour
    {
        public void OnClicked()
        {
            Application.OpenURL("http://assets.example/more-games");
        }
    }
}
