/*
 * Drives the game-over panel: it shows the last score against the session best and lets the player
 * register a name and upload their best score to the leaderboard server. SetScore runs after each
 * game: it updates the best values and, if the player is registered and the result is better,
 * starts the UploadScore coroutine. Name entry goes through EnterName, then Register, whose
 * success stores the name returned by the server and uploads the best score. The Disable/Enable
 * button methods swap which lower-panel button is visible, and LateUpdate blinks a cursor on the
 * name label.
 */
using System.Collections;
using System.IO;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;

public class GameOverScreen : MonoBehaviour {
    private const string enterNameString = "Enter your name   ";
    private const string registerURL = "http://leaderboard.example/game/Register.php";
    private const string uploadScoreURL = "http://leaderboard.example/game/UploadScore.php";
    public static string duid; // device unique identifier
    public GameObject leaderboardButton;
    public GameObject enterNameButton;
    public GameObject enterNameDoneButton;
    public GameObject uploadScoreButton;
    public GameObject loadingIcon;
    public Text pointsText;
    public Text pointsDiffText;
    public Text padsText;
    public Text padsDiffText;
    public Text enterNameText;
    private int bestPoints;
    private int bestPads;
    private string playerNameString = string.Empty;
    /// <summary>
    /// Cached alternate label text with a trailing bar; LateUpdate swaps it with playerNameString
    /// to make the cursor blink.
    /// </summary>
    private string playerNameStringBlink = string.Empty;
    private float nextBlink;
    private bool blink;
    /// <summary>
    /// Limits connection-error popups to one until SendScore clears it, so repeated automatic
    /// uploads from SetScore stay silent after the first warning.
    /// </summary>
    private bool conErrorWarned;
    private TouchScreenKeyboard keyboard;

    /// <summary>
    /// A request counts as failed if the error text is set or fewer than minBytes arrived; callers
    /// pass 2 so the header char and code can be read.
    /// </summary>
    public static bool wwwError ( WWW w, int minBytes ) {
        return !string.IsNullOrEmpty( w.error ) || w.bytesDownloaded < minBytes;
    }

    public void SendScore () {
        conErrorWarned = false;
        // Hides the buttons without the loading icon, but UploadScore then shows the icon again
        // straight away.
        DisableLowerButtons( false );
        StartCoroutine( UploadScore( bestPoints, bestPads ) );
    }

    public IEnumerator UploadScore ( int points, int pads ) {
        DisableLowerButtons();
        WWWForm form = new WWWForm();
        // The server is sent the player name, duid, points and pads; it answers with '#' followed
        // by a one-character status code.
        form.AddField( "name", GameLogic.i.playerName, System.Text.Encoding.ASCII );
        form.AddField( "duid", duid, System.Text.Encoding.ASCII );
        form.AddField( "pnts", points );
        form.AddField( "pads", pads );
        WWW w = new WWW( uploadScoreURL, form );
        yield return w;
        // no reply, or any reply but 1, 2 and 3, leaves the upload button to try again
        DisableLowerButtons( false );
        uploadScoreButton.SetActive( true );
        if ( wwwError( w, 2 ) ) {
            if ( !conErrorWarned ) {
                conErrorWarned = true;
                GameLogic.i.OpenError( GameLogic.errorMsgScoreSend );
            }
        }
        else {
            var reader = new BinaryReader( new MemoryStream( w.bytes ) );
            char head = reader.ReadChar();
            char code = reader.ReadChar();
            // format: first char must be '#', followed by a digit
            if ( head == '#' ) {
                // 1 = success: name already exists, correct ID given
                if ( code == '1' ) {
                    // The upload was accepted, so the leaderboard button replaces the name and
                    // upload buttons.
                    DisableRegisterButton();
                }
                // 2 = failed: name exists, but wrong ID
                else if ( code == '2' ) {
                    GameLogic.i.OpenError( GameLogic.errorMsgScoreMismatch );
                    // Clearing the flag stops SetScore from uploading automatically until the
                    // player registers again.
                    GameLogic.i.playerRegistered = false;
                    UpdateEnterNameButton();
                    EnableRegisterButton();
                }
                // 3 = success: new name
                else if ( code == '3' ) {
                    DisableRegisterButton();
                }
            }
            reader.Close();
        }
    }

    public bool QueryRegisterButton () {
        // A name needs at least two characters before the done button appears; shorter names hide
        // it.
        if ( GameLogic.i.playerName.Length >= 2 ) {
            enterNameDoneButton.SetActive( true );
            return true;
        }
        enterNameDoneButton.SetActive( false );
        return false;
    }

    public void EnableRegisterButton () {
        leaderboardButton.SetActive( false );
        enterNameButton.SetActive( true );
        loadingIcon.SetActive( false );
        uploadScoreButton.SetActive( false );
        QueryRegisterButton();
    }

    public void DisableRegisterButton () {
        enterNameButton.SetActive( false );
        enterNameDoneButton.SetActive( false );
        leaderboardButton.SetActive( true );
        loadingIcon.SetActive( false );
        uploadScoreButton.SetActive( false );
    }

    public void DisableLowerButtons ( bool loading = true ) {
        enterNameButton.SetActive( false );
        enterNameDoneButton.SetActive( false );
        leaderboardButton.SetActive( false );
        uploadScoreButton.SetActive( false );
        if ( loading ) {
            loadingIcon.SetActive( true );
        }
        else {
            loadingIcon.SetActive( false );
        }
    }

    public void Register () {
        StartCoroutine( RegisterSendForm() );
    }

    /// <summary>
    /// Shows the loading icon while the name and duid are posted to the register endpoint.
    /// </summary>
    private IEnumerator RegisterSendForm () {
        DisableLowerButtons();
        WWWForm form = new WWWForm();
        form.AddField( "name", GameLogic.i.playerName, System.Text.Encoding.ASCII );
        form.AddField( "duid", duid, System.Text.Encoding.ASCII );
        WWW w = new WWW( registerURL, form );
        yield return w;
        // every outcome but code 1 leaves the register button to try again
        EnableRegisterButton();
        if ( wwwError( w, 2 ) ) {
            GameLogic.i.OpenError( GameLogic.errorMsgNoConnection );
        }
        else {
            var reader = new BinaryReader( new MemoryStream( w.bytes ) );
            char head = reader.ReadChar();
            if ( head == '#' ) {
                // The code is read as a raw byte and compared with character literals, so a reply
                // of "#1" matches '1'.
                byte code = reader.ReadByte();
                // 1 = success: new name, store new player name
                if ( code == '1' ) {
                    // On success the reply goes on to a length-prefixed string that replaces the
                    // typed name. The name is saved, marked as registered, and the best score is
                    // uploaded right away.
                    GameLogic.i.playerName = reader.ReadString();
                    DisableRegisterButton();
                    ConfigFile.WriteConfig();
                    GameLogic.i.playerRegistered = true;
                    StartCoroutine( UploadScore( bestPoints, bestPads ) );
                }
                // 2 = failed: name exists
                else if ( code == '2' ) {
                    GameLogic.i.OpenError( GameLogic.errorMsgNameTaken );
                }
                // 3 = failed: bad name
                else if ( code == '3' ) {
                    GameLogic.i.OpenError( GameLogic.errorMsgNameError );
                }
                // 4 = failed: bad length
                else if ( code == '4' ) {
                    GameLogic.i.OpenError( GameLogic.errorMsgNameInput );
                }
            }
            reader.Close();
        }
    }

    public void EnterName () {
        keyboard = TouchScreenKeyboard.Open( GameLogic.i.playerName, TouchScreenKeyboardType.ASCIICapable, false, false, false );
        StartCoroutine( EnterNameInput() );
    }

    private IEnumerator EnterNameInput () {
        // Checks the keyboard once per frame until it reports done.
        while ( !keyboard.done ) {
            yield return new WaitForEndOfFrame();
        }
        GameLogic.i.playerName = keyboard.text.ToLower();
        // Lowercased text is cut to at most 12 characters, so "PlayerNumberThirteen" becomes
        // "playernumber".
        GameLogic.i.playerName = GameLogic.i.playerName.Substring( 0, Mathf.Clamp( GameLogic.i.playerName.Length, 0, 12 ) );
        UpdateEnterNameButton();
        EnableRegisterButton();
    }

    private void UpdateEnterNameButton () {
        // With an empty name the fixed prompt is shown. Otherwise both blink states are rebuilt so
        // LateUpdate alternates between up-to-date text.
        if ( GameLogic.i.playerName.Length > 0 ) {
            playerNameString = GameLogic.i.playerName + "   ";
            playerNameStringBlink = GameLogic.i.playerName + "|";
            enterNameText.text = playerNameString;
        }
        else {
            enterNameText.text = enterNameString;
        }
    }

    private void LateUpdate () {
        // The label changes only while it is active, every 0.5 seconds. nextBlink starts at zero,
        // so the first visible frame toggles at once.
        if ( enterNameText.IsActive() && nextBlink <= Time.time ) {
            nextBlink = Time.time + 0.5f;
            blink = !blink;
            if ( GameLogic.i.playerName.Length > 0 ) {
                enterNameText.text = blink ? playerNameStringBlink : playerNameString;
            }
            else {
                enterNameText.text = blink ? "Enter your name|" : enterNameString;
            }
        }
    }

    public void SetScore ( int points, int pads ) {
        // if can upload, send score
        if ( GameLogic.i.playerRegistered && ( points > bestPoints || ( points == bestPoints && pads < bestPads ) ) ) {
            StartCoroutine( UploadScore( points, pads ) );
            // Sets LeaderboardScreen.updateOnOpen whenever an upload starts.
            LeaderboardScreen.updateOnOpen = true;
        }
        // update UI:
        pointsText.text = points.ToString();
        padsText.text = pads.ToString();
        // The difference is taken before bestPoints may be raised, so a new record shows as a
        // positive gain.
        int pointsDiff = points - bestPoints;
        int padsDiff = 0;
        if ( points > bestPoints ) {
            bestPoints = points;
            bestPads = pads;
            // A new points record takes its pads as the best, so no pad difference is shown.
            padsDiff = 0;
        }
        else {
            padsDiff = pads - bestPads;
            // For equal points, fewer pads becomes the new best. In the 50/8 against 50/10
            // example, padsDiff is -2 and bestPads becomes 8.
            if ( pointsDiff == 0 && padsDiff < 0 ) {
                bestPads = pads;
            }
        }
        pointsDiffText.text = ( pointsDiff > 0 ? "+" : string.Empty ) + pointsDiff.ToString();
        padsDiffText.text = ( padsDiff > 0 ? "+" : string.Empty ) + padsDiff.ToString();
        // hide when there is no difference
        if ( pointsDiff == 0 ) {
            pointsDiffText.gameObject.SetActive( false );
        }
        else {
            pointsDiffText.gameObject.SetActive( true );
            pointsDiffText.color = pointsDiff > 0 ? Color.green : Color.red;
        }
        // hide when there is no difference
        if ( padsDiff == 0 ) {
            padsDiffText.gameObject.SetActive( false );
        }
        else {
            padsDiffText.gameObject.SetActive( true );
            // Fewer pads is better, so a negative pad difference is green and a positive one red,
            // the opposite of the points colours.
            padsDiffText.color = padsDiff > 0 ? Color.red : Color.green;
        }
    }
}
