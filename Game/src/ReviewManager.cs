/*
 * Singleton Saveable whose Init enables review prompts unless amazonIAP is set; AskForReview
 * returns at once until Init has run.
 */
using UnityEngine;

public class ReviewManager : Saveable
{
  private static bool  initialized                           = false;


  public static ReviewManager instance
  {
    get
    {
      return Singleton<ReviewManager>.instance;
    }
  }

  public override void Init()
  {
    if (MasterObject.build.amazonIAP)
    {
      return;
    }

    initialized = true;
  }

  public static void AskForReview(int hoursBetweenPrompts = 48)
  {
    if (initialized == false)
    {
      return;
    }

  }
}
