/*
 * Static helpers for game and account screens. They split move strings into name and notation
 * lists and validate login IDs and passwords. They format timestamps, game durations, countdowns
 * and rupee amounts. Membership checks compare player IDs with PlayerInfo.Instance.playerId.
 * SendSupportMail opens the shared support popup through PrefabHandler.
 */
using System.Text.RegularExpressions;
using System;
using UnityEngine;
using CommonLib;
using System.Collections.Generic;
using UnityEngine.UI;

class Utilities {

	public const int MOVE_NAME_INDEX = 0;
	public const int MOVE_NOTATION_INDEX = 1;

    /// <summary>
    /// Each entry holds up to two space-separated move strings; token 7 becomes the name and token
    /// 6 the notation, so each string needs at least eight tokens. A first slot of "..." and a null
    /// second slot are skipped. The result's list 0 holds names and list 1 holds notations.
    /// </summary>
    public static List<List<string>> GetMoveNameNotations(List<string[]> moveList) {
        List<List<string>> retList = new List<List<string>>();
        int count = moveList.Count;
        List<string> moveNames = new List<string>();
        List<string> moveNotations = new List<string>();
        for (int i = 0; i < count; i++) {
            string firstMove = moveList[i][MOVE_NAME_INDEX];
            string secondMove = moveList[i][MOVE_NOTATION_INDEX];
			if (!"...".Equals(firstMove)) {
				string[] moves = firstMove.Split(' ');
				moveNames.Add(moves[7]);
				moveNotations.Add(moves[6]);
			}

            if (secondMove != null) {
                string[] moves2 = secondMove.Split(' ');
                moveNames.Add(moves2[7]);
                moveNotations.Add(moves2[6]);
            }
        }
        retList.Add(moveNames);
        retList.Add(moveNotations);
        return retList;
    }

    /// <summary>
    /// Spaces are removed first. Success returns the cleaned ID; failure returns the message
    /// prefixed with "Error". An empty input comes back unchanged.
    /// </summary>
    public static string ValidateLoginId(string loginId) {
        if (loginId.Length == 0)
            return loginId;
        string result = string.Empty;
        loginId = loginId.Replace(" ", string.Empty);
        if (loginId.Contains("@")) {
            if (Regex.Match(loginId, @"^[a-zA-Z0-9._%+-]+@[a-zA-Z0-9.-]+\.[a-zA-Z]{2,6}$").Success) {
                result = loginId;
            } else {
                result = "ErrorPlease enter a valid Email Address";
            }
        } else if (Regex.Match(loginId, @"^(\+)?[0-9\-]*$").Success) {
            loginId = loginId.Replace("-", string.Empty);
            loginId = loginId.Replace("+", string.Empty);
            if (loginId.Length < 10) {
                result = "ErrorPlease enter a valid Mobile Number";
            } else {
                loginId = loginId.Substring(loginId.Length - 10);
                if (Regex.Match(loginId, @"^[6789]\d{9}$").Success) {
                    result = loginId;
                } else {
                    result = "ErrorPlease enter a valid Mobile Number";
                }
            }
        } else {
            result = "ErrorPlease enter a valid\nEmail Address or Mobile Number";
        }
        return result;
    }

    public static bool ValidatePassword(string password) {
        // Atleast Six Any Visible Characters
        string validateRegEx = "^[A-Za-z\\d" + ValueConstants.PASSWORD_SPECIAL_CHARACTERS.Replace(" ", "\\") + "]{6,}$";
        return Regex.Match(password, validateRegEx).Success;
    }

    public static string GetDateFormat(long receivedTimeTick) {
        if (receivedTimeTick <= 0)
            return string.Empty;
        // The input is milliseconds since the Unix epoch, shifted by 5.5 hours. The date is
        // prepended when the result is more than ValueConstants.ONE_DAY_MILLI older than
        // DateTime.Now.
        DateTime converted = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(receivedTimeTick);
        converted = converted.AddHours(5.5);
        string timeInFormat = converted.ToString("hh:mm tt");
        long diffTime = (DateTime.Now.Ticks - converted.Ticks) / TimeSpan.TicksPerMillisecond;
        if (diffTime > ValueConstants.ONE_DAY_MILLI) {// more than oneday
            timeInFormat = converted.ToString("dd-MMM-yyyy") + " " + timeInFormat;
        }
        return timeInFormat;
    }


    /// <summary>
    /// Daily chess shows whole days; others show whole minutes plus increment in seconds, e.g.
    /// 600000 and 5000 give "10mins | 5secs".
    /// </summary>
    public static string GetGameTimeDisplay(long duration, long increment, int gameSubVariation) {
        string displayTime = string.Empty;
        if (gameSubVariation == (int)Messages.MessageDataConstants.GameSubVariation.DailyChess) {
            // Integer division truncates: 172800000 ms gives 2, shown as "2 Days", and anything
            // under a day gives "0 Day".
            duration = duration / 1000 / (24 * 60 * 60);
            displayTime = duration + " Day" + (duration > 1 ? "s" : string.Empty);
        } else {
            duration = duration / 1000 / 60;
            displayTime = duration + "min" + (duration > 1 ? "s" : string.Empty);
            if (increment > 0L) {
                displayTime += " | " + (increment / 1000L) + "secs";
            }
        }
        return displayTime;
    }

    public static bool AmIPartOfTheGame(Messages.BaseGameLink gameLink) {
        for (int i = 0; i < gameLink.teamAPlayers.Count; i++) {
            if (gameLink.teamAPlayers[i].playerId == PlayerInfo.Instance.playerId) {
                return true;
            }
        }

        for (int i = 0; i < gameLink.teamBPlayers.Count; i++) {
            if (gameLink.teamBPlayers[i].playerId == PlayerInfo.Instance.playerId) {
                return true;
            }
        }
        return false;
    }

    public static bool AmIPartOfTheTeam(List<Messages.BasePlayer> playerData) {
        for (int i = 0; i < playerData.Count; i++) {
            if (playerData[i].playerId == PlayerInfo.Instance.playerId) {
                return true;
            }
        }
        return false;
    }

    public static long GetTimeDifference(string localStoreName) {
        // Treats the stored value as DateTime ticks and returns the elapsed time in milliseconds.
        long storedDateTime = LocalStorageUtils.getLongValue(localStoreName);
        long currentDateTime = System.DateTime.Now.Ticks;
        return (currentDateTime - storedDateTime) / TimeSpan.TicksPerMillisecond;
    }

    public static string GetLeftOverTimeDisplay(long countdownTimeInMilli, bool showFullCountdown) {
        string timerCount = string.Empty;
        long countdownTimeInSecs = countdownTimeInMilli / 1000;
        if (countdownTimeInSecs <= 0) {
            timerCount = "00:00:00";
        } else if (showFullCountdown || countdownTimeInSecs <= (3 * 60 * 60)) {
            var hours = (int) (countdownTimeInSecs / 3600);
            int leftOverSecs = (int) (countdownTimeInSecs % 3600);
            var mins = leftOverSecs / 60;
            var secs = leftOverSecs % 60;

            string hourString = (hours < 10 ? "0" : string.Empty) + hours;
            string minutesString = (mins < 10 ? "0" : string.Empty) + mins;
            string secondsString = (secs < 10 ? "0" : string.Empty) + secs;
            timerCount = string.Format("{0}:{1}:{2}{3}", hourString, minutesString, secondsString, string.Empty);
        } else if (countdownTimeInSecs <= (24 * 60 * 60)) {
            int hoursCount = (int) (countdownTimeInSecs / 3600);
            // Partial hours round up: 14401 s gives 4 whole hours, and 4.0003 > 4 makes "5 hours".
            // Days round up the same way, so 90000 s shows "2 days".
            if ((countdownTimeInSecs / 3600f) > hoursCount) {
                hoursCount += 1;
            }
            timerCount = hoursCount + " hours";
        } else {
            int dayCount = (int) (countdownTimeInSecs / (24 * 60 * 60));
            if ((countdownTimeInSecs / (24 * 60 * 60f)) > dayCount) {
                dayCount += 1;
            }
            timerCount = dayCount + " days";
        }
        return timerCount;
    }

    public static void SendSupportMail(string subject = "") {
		// Reuses one SupportPopup on PopupLayer.Instance.Layer2 rather than creating a new one per
		// call.
		SupportPopup supportPopup = PrefabHandler.Instance.getSingleTonPrefabs<SupportPopup>(PopupLayer.Instance.Layer2);
        supportPopup.SetData(subject);
        supportPopup.showPopup();
    }

    public static string ConvertJavaDateToReadableDate(string currentDate) {
        // requires currentDate format as "2016-11-18" or something similar
        string[] fullDate = currentDate.Split(' ')[0].Split('-');
        // The part before the first space is split on '-'. The month number indexes MONTH_LIST
        // from zero, and the day text is kept as given, so "2016-11-18" gives MONTH_LIST[10] + "
        // 18".
        return ValueConstants.MONTH_LIST[int.Parse(fullDate[1]) - 1] + " " + fullDate[2];
    }

	public static string GetRupeeDisplay(int amount, bool rupeeSymbol = false) {
        var numberChars = (string.Empty + amount).ToCharArray();

        string value = string.Empty;
        int len = numberChars.Length;
        int counter = 3;
        int currentCount = 0;

        // Inserts a comma after the first three digits from the right and then after every two.
        // Example: 1234567 gives "12,34,567".
        for (int index = len - 1; index >= 0; index--) {
            if (currentCount == counter) {
                currentCount = 0;
                counter = 2;
                value = "," + value;
            }
            currentCount++;
            value = numberChars[index] + value;
        }
        if (rupeeSymbol)
            return "₹" + value;
        else
            return "Rs. " + value;
    }
}
