using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TalroDor.ColorBallZ
{
    /// <summary>
    /// Camera sizes, shuffling, the scores, level and tutorial count kept in PlayerPrefs, and the
    /// scene reload.
    /// </summary>
    public static class Util
    {
        const string LAST_SCORE = "LAST_SCORE";
        const string BEST_SCORE = "BEST_SCORE";
        const string TUTORIAL_COUNT = "TUTORIAL_COUNT";

        public static float GetCamHeight()
        {
            return Camera.main.orthographicSize * 2f;
        }

        public static float GetCamWidth()
        {
            return GetCamHeight() * Camera.main.aspect;
        }

        public static void Shuffle<T>(List<T> list)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = Random.Range(0, i + 1);
                T item = list[i];
                list[i] = list[j];
                list[j] = item;
            }
        }

        public static int GetLastScore()
        {
            return PlayerPrefs.GetInt(LAST_SCORE, 0);
        }

        public static int GetBestScore()
        {
            return PlayerPrefs.GetInt(BEST_SCORE, 0);
        }

        /// <summary>
        /// Called at every game over; the best score only rises.
        /// </summary>
        public static void SetLastScore(int score)
        {
            PlayerPrefs.SetInt(LAST_SCORE, score);
            if (score > GetBestScore())
            {
                PlayerPrefs.SetInt(BEST_SCORE, score);
            }
            PlayerPrefs.Save();
        }

        /// <summary>
        /// One level per 100 points of the best score, starting at level 1: 0 to 99 gives 1, 250
        /// gives 3.
        /// </summary>
        public static int GetLevel()
        {
            return GetBestScore() / 100 + 1;
        }

        /// <summary>
        /// How many runs have begun with the tutorial.
        /// </summary>
        public static int GetTutorialCount()
        {
            return PlayerPrefs.GetInt(TUTORIAL_COUNT, 0);
        }

        public static void AddTutorialCount()
        {
            PlayerPrefs.SetInt(TUTORIAL_COUNT, GetTutorialCount() + 1);
            PlayerPrefs.Save();
        }

        public static void ReloadLevel()
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        }
    }
}
