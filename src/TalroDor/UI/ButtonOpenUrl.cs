/*
 * Opens the URL field when the attached Button is clicked; Start removes the handler before adding
 * it, so it is registered only once.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TalroDor.UI {
    public class ButtonOpenUrl : MonoBehaviour
    {
        
        public string URL = "http://studio.example";        
        // Use this for initialization
        void Start()
        {
            gameObject.GetComponent<Button>().onClick.RemoveListener(OnClickedOpenURL);
            gameObject.GetComponent<Button>().onClick.AddListener(OnClickedOpenURL);
        }

        public void OnClickedOpenURL()
        {                        
            Application.OpenURL(URL);
        }
    }
}
