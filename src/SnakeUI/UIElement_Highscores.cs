/*
 * The high-score table. When its menu type is opened, it switches input to tap-only, shows the
 * panel and refills the rows from the comma-separated "Names" and "Scores" strings in PlayerPrefs.
 * The two lists are matched by index and written into the serialized HighScorePair rows.
 */
using Messenger;
using UIMessages;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Linq;
using System;
using System.Collections.Generic;

namespace SnakeUI
{
    using Messenger = global::Messenger;
    public class UIElement_Highscores : UIElement_Menu
    {
        public List<HighScorePair> highScorePairs = new List<HighScorePair>();

        // Use this for initialization
        void Start()
        {
            Messenger.SystemMessenger.AddListener(gameObject);

            image = transform.GetComponent<Image>();
            colliders = transform.GetComponentsInChildren<BoxCollider>().ToList();
        }

        public override void OpenMenu(bool open, MenuType _menuType)
        {
            if (menuType == _menuType)
            {
                if (open)
                {
                    GazeCaster.instance.ChangeInputMode(GazeCaster.GazeModeEnum.tapOnly);
                }

                menu.SetActive(open);
                colliders.ForEach(x => x.enabled = open);

                if (open)
                {
                    // Runs after activation so the rows are refreshed each time the table is
                    // shown.
                    UpdateHighScores();
                }
            }
            else
            {
                menu.SetActive(false);
                colliders.ForEach(x => x.enabled = false);
            }
        }

        void UpdateHighScores()
        {
            // GetString returns an empty string for a missing key, which splits to no entries and
            // leaves every row unchanged.
            string scoreString = PlayerPrefs.GetString("Scores");
            string nameString = PlayerPrefs.GetString("Names");

            List<string> names = nameString.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries).ToList();
            List<string> scores = scoreString.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries).ToList();
            // Loops over the names list and uses the same index into scores and highScorePairs, so
            // each name needs a matching score and a row slot. Example: "ABC,XYZ" with "120,40"
            // fills row 0 with ABC/120 and row 1 with XYZ/40.
            for (int i = 0; i < names.Count; i++)
            {
                highScorePairs[i].name.text = names[i];
                highScorePairs[i].score.text = scores[i];
            }

        }
    }

    /// <summary>
    /// Serializable so the Inspector can assign each row's name and score Text fields.
    /// </summary>
    [System.Serializable]
    public class HighScorePair
    {
        public Text name, score;
    }
}
