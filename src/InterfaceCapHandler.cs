/*
 * Extends the chapter menu so that pressing play either opens the selected element's video in the
 * VideoPlayer level, or passes a derived image name and the element name to the Intro level. It
 * also adds a pantry object whose press plays the current chapter's "part3" video.
 */
using EduUtils.Interface;
using EduUtils.Interface.CapitolInterface;
using EduUtils.Interface.Navigation;
using EduUtils.Events;
using UnityEngine;

public class InterfaceCapHandler : CapitolInterface
{
    public GameObject wordPantry;

    protected override void Start()
    {
        base.Start();
        wordPantry.GetOrAddComponent<MouseEventSystem>().MouseEvent += PantryClicked;
    }

    protected override void handlePlay(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.ON_DOWN)
        {
            // Records the pressed element as the current action of its chapter before the level
            // changes.
            InterfacePlayList.ActionList.currentChapter.setCurrentActionFromElement(ActiveELement);

            if (ActiveELement.getElementType() == Element.ElementType.VIDEO)
            {
                MovieConfig.Create(ActiveELement.name + ".mp4", "Interface_Capitol", "Interface_Capitol", true, true, true, false, false, MovieConfig.MovieType.NORMAL, false);
                Navigator.getInstance().LoadLevel("VideoPlayer");
            }
            else
            {
                string imageName = "c";
                // The image name joins the text after 'p' in the chapter name with the text after
                // 'e' in the element's post-'p' part. Chapter cap2 with element cap2e5 gives c2i5.
                // Names lacking these letters make the Split index throw.
                imageName += capitols[InterfacePlayList.ActionList.currentChapterIndex].name.Split('p')[1] + "i";
                imageName += ActiveELement.name.Split('p')[1].Split('e')[1];
                Debug.Log("imageName: " + imageName);

                // Values are handed over through static LoadHelper fields, which persist across
                // the level load.
                LoadHelper.image = imageName;
                LoadHelper.selectedGameName = ActiveELement.name;
                Navigator.getInstance().LoadLevel("Intro");
            }
        }
    }

    private void PantryClicked(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.ON_DOWN)
        {
            // The video file is the current chapter's name followed by part3.mp4; chapter cap2
            // gives cap2part3.mp4.
            string targetName = capitols[InterfacePlayList.ActionList.currentChapterIndex].name + "part3";
            Debug.Log("targetName: " + targetName);
            MovieConfig.Create(targetName + ".mp4", "Interface_Capitol", "Interface_Capitol", true, true, true, false, false, MovieConfig.MovieType.NORMAL, false);
            Navigator.getInstance().LoadLevel("VideoPlayer");
        }
    }
}
