/*
 * Runs the passport overlay, a book of page transforms that slides on and off screen, turns pages
 * through chained rotations and stamps a city's page with the current date. Animate is the
 * scripted sequence used after a city is completed: slide in, turn to the city's page, stamp it,
 * turn back and slide out, with the back button disabled throughout. Page-turning state is shared
 * through turningleftpageindex and turningrightpageindex, which TurnPageNext and TurnPagePre move
 * in opposite directions and PassportIntoPage resets. Stamps persist in PlayerPrefs under
 * "Stamped-" plus the city name, and setCitiesStamps reads those keys to redraw earlier stamps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class PassportController : MonoBehaviour {
    public GameObject passport;
    public Transform[] pages;
    public Transform LeftPage1, LeftPage2, LeftPageCover;
    public Button NextButton, PreButton, closebutton;
    public Text finishDateText;
    public GameObject gameoverpanel;
    public GameObject okbutton;
    public int turningleftpageindex = 0, turningrightpageindex = 0;

    public string debugcity;

    /// <summary>
    /// Upper-level names are kept in first-seen order, and Animate maps a city's position here to a
    /// page by dividing it by 5.
    /// </summary>
    public List<string> cities;
    private void Start() {
        SetCities();
    }

    private void SetCities() {
        cities = new List<string>();
        // Only indices 0, 54, 108 and so on are examined, so an upper level that owns none of
        // these indices is never listed; Contains keeps duplicates out.
        for (int i = 0; i < GameDataController.instance.puzzleList.Count; i = i + 54) {
            if (!cities.Contains(GameDataController.instance.puzzleList[i].puzzleUpperLevel)) {
                cities.Add(GameDataController.instance.puzzleList[i].puzzleUpperLevel);
            }
        }
    }

    public IEnumerator Animate(string city) {
        GameManager.instance.backButtonDisabled = true;
        NextButton.gameObject.SetActive(false);
        PreButton.gameObject.SetActive(false);
        closebutton.gameObject.SetActive(false);
        // For example, a city at index 6 gives page 1 and two turns. A city missing from the list
        // gives -1, and -1 / 5 truncates to 0, so one turn is made.
        int indexofcity = cities.IndexOf(city);
        int pageindex = indexofcity / 5;
        setCitiesStamps();
        yield return new WaitForSeconds(1f);
        yield return StartCoroutine(PassportIntoPage());
        // The extra turn accounts for the first turn, which flips pages[0] together with the
        // cover.
        yield return StartCoroutine(TurnPage(pageindex + 1));
        yield return StartCoroutine(StampPage(city));
        // Turning back the same number of times returns the book to its cover before it slides
        // out.
        yield return StartCoroutine(TurnPageBack(pageindex + 1));
        yield return StartCoroutine(PassportOutPage());
        GameManager.instance.backButtonDisabled = false;
    }

    private IEnumerator PassportIntoPage() {
        passport.transform.parent.gameObject.SetActive(true);
        // The scale is restored here because PassportOutPage leaves the parent at zero scale.
        passport.transform.parent.localScale = Vector2.one;
        yield return new WaitForSeconds(0.01f);
        SoundManager.instance.PlaySoundFx("shuffleorposcard");
        // Resetting both indices to 0 matches the closed-book rotations that PassportOutPage's
        // completion restores.
        turningleftpageindex = 0; turningrightpageindex = 0;
        PreButton.interactable = false;
        NextButton.interactable = true;
        setCitiesStamps();
        Debug.Log("passport into page");
        // The passport slides from x = 1200 to 0 with an overshoot ease; the 0.3 second wait lets
        // callers continue before the 0.5 second tween ends.
        LeanTween.value(1200, 0, 0.5f)
            .setOnUpdate((float val) => {
                passport.GetComponent<RectTransform>().anchoredPosition = new Vector2(val, 0);
            })
            .setEaseOutBack();
        yield return new WaitForSeconds(0.3f);
    }

    public void OpenPassPortPanel() {
        GameManager.instance.backButtonDisabled = true;
        StartCoroutine(PassportIntoPage());
    }

    public void ClosePassPortPanel() {
        GameManager.instance.backButtonDisabled = false;
        StartCoroutine(PassportOutPage());
    }

    private IEnumerator PassportOutPage() {
        SoundManager.instance.PlaySoundFx("shuffleorposcard");
        // The passport slides left to -1200, and on completion every rotation is reset and the
        // parent is hidden and zero-scaled, so the next opening starts closed.
        LeanTween.value(0, -1200, 0.5f)
            .setOnUpdate((float val) => {
                passport.GetComponent<RectTransform>().anchoredPosition = new Vector2(val, 0);
            })
            .setEaseInBack()
            .setOnComplete(() => {
                passport.transform.parent.localScale = Vector2.zero;
                passport.transform.parent.gameObject.SetActive(false);
                // Left pages rest at 90 degrees about y, edge-on to the camera, until a turn
                // rotates them into view.
                LeftPage1.rotation = Quaternion.Euler(0, 90, 0);
                LeftPage2.rotation = Quaternion.Euler(0, 90, 0);
                LeftPageCover.rotation = Quaternion.Euler(0, 90, 0);
                foreach (var item in pages) {
                    item.rotation = Quaternion.Euler(0, 0, 0);
                }
                NextButton.gameObject.SetActive(true);
                PreButton.gameObject.SetActive(true);
                closebutton.gameObject.SetActive(true);
            });
        // This wait matches the tween length, so callers waiting on this coroutine resume after
        // the slide.
        yield return new WaitForSeconds(0.5f);
    }

    private IEnumerator TurnPage(int pageindex) {
        // Each turn waits 0.5 seconds, the total of the two 0.25 second rotations that
        // TurnPageNext chains.
        for (int j = 0; j < pageindex; j++) {
            TurnPageNext();
            yield return new WaitForSeconds(0.5f);

        }
        yield return new WaitForSeconds(1f);
    }

    public void TurnPageNext() {
        // Disabling both buttons blocks new clicks until both halves of the turn finish; the inner
        // completion enables them again.
        NextButton.enabled = false;
        PreButton.enabled = false;
        // The right-hand page at the left index turns, and the right index records it so
        // TurnPagePre can undo it.
        Transform turningpage = pages[turningleftpageindex];
        turningrightpageindex = turningleftpageindex;
        Transform turningpageLeft;
        // The left-hand page is chosen by index: 0 is the cover, 1 is LeftPage1, and every higher
        // index uses LeftPage2.
        if (turningleftpageindex == 0) {
            turningpageLeft = LeftPageCover;
        } else if (turningleftpageindex == 1) {
            turningpageLeft = LeftPage1;
        } else {
            turningpageLeft = LeftPage2;
        }
        turningleftpageindex++;
        // After the last page turns, the index is held at pages.Length - 1 and Next becomes
        // non-interactive; with 3 pages, for example, it stops at 2.
        if (turningleftpageindex == pages.Length) {
            turningleftpageindex--;
            NextButton.interactable = false;
            PreButton.interactable = true;
            NextButton.enabled = true;
            PreButton.enabled = true;
        } else {
            NextButton.interactable = true;
            PreButton.interactable = true;
        }
        SoundManager.instance.PlaySoundFx("pageturn");
        // The right page rotates 90 degrees to edge-on, then the left page rotates another 90
        // degrees into view, so one turn is two chained 0.25 second halves.
        LeanTween.rotateAroundLocal(turningpage.gameObject, Vector3.up, 90, 0.25f)
        .setOnComplete(() => {
            LeanTween.rotateAroundLocal(turningpageLeft.gameObject, Vector3.up, 90, 0.25f)
            .setOnComplete(() => {
                LeftPage2.rotation = Quaternion.Euler(0, 90, 0);
                NextButton.enabled = true;
                PreButton.enabled = true;
            });
        });
    }

    public void TurnPagePre() {
        NextButton.enabled = false;
        PreButton.enabled = false;
        // Undoes the latest forward turn: the page at the right index turns back and becomes the
        // next left index.
        Transform turningpage = pages[turningrightpageindex];
        turningleftpageindex = turningrightpageindex;
        Transform turningpageLeft;
        if (turningrightpageindex == 0) {
            turningpageLeft = LeftPageCover;
        } else if (turningrightpageindex == 1) {
            turningpageLeft = LeftPage1;
            // Setting 180 degrees here means the -90 rotation below brings the page back to its
            // edge-on resting angle of 90.
            LeftPage1.rotation = Quaternion.Euler(0, 180, 0);
        } else {
            turningpageLeft = LeftPage2;
            LeftPage2.rotation = Quaternion.Euler(0, 180, 0);
        }
        turningrightpageindex--;
        // At -1 the book is back at its cover, so the index is held at 0 and Pre becomes
        // non-interactive.
        if (turningrightpageindex == -1) {
            turningrightpageindex = 0;
            PreButton.interactable = false;
            NextButton.interactable = true;
            NextButton.enabled = true;
            PreButton.enabled = true;
        } else {
            PreButton.interactable = true;
            NextButton.interactable = true;
        }
        SoundManager.instance.PlaySoundFx("pageturn");
        // This reverses TurnPageNext's order: the left page folds away first, then the right page
        // rotates back.
        LeanTween.rotateAroundLocal(turningpageLeft.gameObject, Vector3.up, -90, 0.25f)
        .setOnComplete(() => {
            LeanTween.rotateAroundLocal(turningpage.gameObject, Vector3.up, -90, 0.25f)
            .setOnComplete(() => {
                LeftPage2.rotation = Quaternion.Euler(0, 90, 0);
                NextButton.enabled = true;
                PreButton.enabled = true;
            });
        });
    }

    private IEnumerator TurnPageBack(int pageindex) {
        for (int j = 0; j < pageindex; j++) {
            TurnPagePre();
            yield return new WaitForSeconds(0.5f);
        }
        yield return new WaitForSeconds(1f);
    }

    private IEnumerator StampPage(string city) {
        // This is null when no page has a child named after the city, in which case only the final
        // wait runs.
        Transform stampTransform = getCityStamp(city);
        if (stampTransform != null) {
            GameObject stamp = stampTransform.gameObject;
            // The stamp object found under the city's name passes that name on, so the date format
            // follows the city.
            stamp.GetComponentInChildren<Text>().text = GetFormattedDate(stamp.name);
            setCityAsStamped(city);
            yield return new WaitForSeconds(1.5f);
            // A clone is placed on the grandparent at ten times the size and shrunk to full size,
            // like a stamp pressing down; the original is then shown and wobbled.
            GameObject cloneStamp = Instantiate(stamp, stamp.transform.localPosition, Quaternion.identity);
            cloneStamp.transform.SetParent(stamp.transform.parent.parent, false);
            cloneStamp.transform.localScale = new Vector2(10f, 10f);
            cloneStamp.SetActive(true);
            SoundManager.instance.PlaySoundFx("stamp", 0.2f);
            LeanTween.scale(cloneStamp, Vector2.one, 0.25f)
                .setEaseInExpo()
                .setOnComplete(() => {
                    cloneStamp.SetActive(false);
                    stamp.transform.localScale = Vector2.one;
                    // With setLoopPingPong(1), the stamp rotates to -10 degrees and back once,
                    // leaving it upright before the clone is destroyed.
                    LeanTween.rotateAround(stamp, Vector3.forward, -10, 0.05f)
                    .setDelay(0.05f)
                    .setEaseOutCubic()
                    .setLoopPingPong(1)
                    .setOnComplete(()=>{
                        Destroy(cloneStamp);
                    });

                });
            stamp.transform.SetParent(stamp.transform.parent, false);
            yield return new WaitForSeconds(1.5f);
        } else {
            Debug.Log("getcitystapm is null in stamp page");
        }
        yield return new WaitForSeconds(1.5f);
    }

    /// <summary>
    /// Returns the current date in an en-US format picked by city name: dd-MM-yyyy gives numeric
    /// day and month, the spaced and month-year forms use abbreviated month names, and any unlisted
    /// name gets d-MMM-yyyy.
    /// </summary>
    public string GetFormattedDate(string city) {
        DateTime now = DateTime.Now;
        // The fixed en-US culture keeps month abbreviations in English whatever the device locale
        // is.
        string day_month = now.ToString("d MMM", CultureInfo.CreateSpecificCulture("en-US"));
        string day_month_year = now.ToString("d-MMM-yyyy", CultureInfo.CreateSpecificCulture("en-US"));
        string packed_format = now.ToString("MM-dd-yyyy", CultureInfo.CreateSpecificCulture("en-US"));
        string day_month_year_space = now.ToString("d MMM         yyyy", CultureInfo.CreateSpecificCulture("en-US"));
        string month_year = now.ToString("MMM yyyy", CultureInfo.CreateSpecificCulture("en-US"));
        string day_month_year_digit = now.ToString("dd-MM-yyyy", CultureInfo.CreateSpecificCulture("en-US"));
        switch (city) {
            case "ISTANBUL":
                return day_month_year_digit;
            case "PARIS":
                return day_month_year_digit;
            case "MOSCOW":
                return day_month_year_space;
            case "SAN FRANCISCO":
                return day_month_year_space;
            case "NEW YORK":
                return day_month_year_space;
            case "ARGA":
                return month_year;
            default:
                return day_month_year;
        }
    }

    public void OpenGameOverPanel() {
        GameManager.instance.backButtonDisabled = true;
        DateTime now = DateTime.Now;
        // The finish date uses the Turkish culture, with day, month and year separated by dots.
        finishDateText.text = now.ToString("dd.MM.yyyy", CultureInfo.CreateSpecificCulture("tr-Tr"));
        SoundManager.instance.PlaySoundFx("pop");
        gameoverpanel.transform.localScale = Vector2.zero;
        okbutton.transform.localScale = Vector2.zero;
        gameoverpanel.SetActive(true);
        // The panel scales up first, then after a one-second delay the OK button scales up;
        // currentPuzzleIndex is reset to 0 only when that second tween ends.
        LeanTween.value(0, 1, 0.4f).setOnUpdate((float val) => {
            gameoverpanel.transform.localScale = new Vector2(val, val);
        }).setEaseOutBack().setOnComplete(()=> {
            LeanTween.value(0, 1, 0.4f).setDelay(1f).setOnUpdate((float val) => {
                okbutton.transform.localScale = new Vector2(val, val);
            }).setEaseOutBack().setOnComplete(()=> {
                GameDataController.instance.currentPuzzleIndex = 0;
            });    
        });
    }

    public void setCityAsStamped(string city) {
        PlayerPrefs.SetString("Stamped-" + city, GetFormattedDate(city));
    }

    public void setCitiesStamps() {
        foreach (var item in cities) {
            Debug.Log("setCitiesStamps " + item);
            // HasKey alone decides whether a stamp is shown; the stored text is the date that
            // setCityAsStamped wrote.
            if (PlayerPrefs.HasKey("Stamped-" + item)) {
                Transform stampTransform = getCityStamp(item);
                if (stampTransform != null) {
                    stampTransform.localScale = Vector2.one;
                    stampTransform.GetComponentInChildren<Text>().text = PlayerPrefs.GetString("Stamped-" + item, string.Empty);
                } else {
                    Debug.Log(item + " stamp not found");
                }
            } else {
                Debug.Log(item + " key not found");
            }
        }
    }

    public Transform getCityStamp(string city) {
        Debug.Log("getcitystamp " + city);
        Transform citystamp = null;
        // Stamps are searched under the child paths page1 through pageN beneath passport, one per
        // entry in pages, and the first match wins.
        for (int i = 1; i <= pages.Length; i++) {
            citystamp = passport.transform.Find("page" + i + "/" + city);
            if (citystamp != null) {
                return citystamp;
            }
        }
        return null;
    }

    public void CloseGameoverPanel() {
        SoundManager.instance.PlayButtonClick();
        // The back button is enabled again and currentPuzzleIndex reset only after the shrink
        // tween completes.
        LeanTween.value(1, 0, 0.4f).setOnUpdate((float val) => {
            gameoverpanel.transform.localScale = new Vector2(val, val);
        }).setEaseInBack().setOnComplete(() => {
            gameoverpanel.gameObject.SetActive(false);
            GameDataController.instance.currentPuzzleIndex = 0;
            GameManager.instance.backButtonDisabled = false;
        });
    }
}
