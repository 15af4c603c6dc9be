/*
 * Holds an AudioSource and one clip per snake event, or several for eating. Plays the clip
 * matching a SnakeEventType as a one-shot, so overlapping sounds do not cut each other off.
 */
using System;
using UnityEngine;

namespace Snake
{
    [System.Serializable]
    public class SnakeAudio
    {
        public AudioSource audioSource;

        public AudioClip snakeMove;
        public AudioClip[] snakeEats;
        public AudioClip snakeWarp;
        public AudioClip snakeDie;
        public AudioClip snakeLevel;

        public SnakeAudio()
        {
            
        }

        public void PlayAudio(SnakeEventType eventType)
        {
            // All five SnakeEventType members have a case, so a new member stays silent until one
            // is added.
            switch (eventType)
            {
                case SnakeEventType.Move:
                    audioSource.PlayOneShot(snakeMove);
                    break;

                case SnakeEventType.Eat:
                    // The integer Range excludes its upper bound, so any index from 0 to Length-1
                    // can be chosen; an empty array throws.
                    audioSource.PlayOneShot(snakeEats[UnityEngine.Random.Range(0, snakeEats.Length)]);
                    break;

                case SnakeEventType.Warp:
                    audioSource.PlayOneShot(snakeWarp);
                    break;

                case SnakeEventType.Kill:
                    audioSource.PlayOneShot(snakeDie);
                    break;

                case SnakeEventType.Level:
                    audioSource.PlayOneShot(snakeLevel);
                    break;
            }
        }
    }
}
