/*
 * Declares a string callback delegate and enums for user status and language code.
 */
using UnityEngine;

using Vuforia;


using SimpleJSON;

using ARMessages;
using Snake;
using SnakeMessages;
using Messenger;

using System.Security.Cryptography.X509Certificates;

namespace MelmeRa
{
    public delegate void UA_CallBackStr(string arg);

    public enum UserStatusEnum
    {
        none,
        code,
        email,
        both
    }

    /// <summary>
    /// Implicit values run from 0 for zh to 4 for en, matching the inline comments.
    /// </summary>
    public enum LanguageCode
    {
        zh,	//(0:中文)
        de,	//(1:German)
        es,	//(2:Spanish)
        fr,	//(3:French)
        en,	//(4:English)
    }
}
