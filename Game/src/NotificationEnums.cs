/// <summary>
/// Mirrors the option names of the iOS UIUserNotification and UserNotifications frameworks as plain
/// enums. All values are implicit and run in sequence from 0, and they are not bit flags, so each
/// variable holds exactly one option rather than a combination.
/// </summary>
public enum UIUserNotificationActionBehavior
{
    UIUserNotificationActionBehaviorDefault,
    UIUserNotificationActionBehaviorTextInput
}

public enum UIUserNotificationActionContext
{
    UIUserNotificationActionContextDefault,
    UIUserNotificationActionContextMinimal
}

public enum UIUserNotificationActivationMode
{
    UIUserNotificationActivationModeForeground,
    UIUserNotificationActivationModeBackground
}

public enum UNNotificationCategoryOptions
{
    UNNotificationCategoryOptionNone,
    UNNotificationCategoryOptionCustomDismissAction,
    UNNotificationCategoryOptionAllowInCarPlay
}

public enum UNUserNotificationAction
{
    UNNotificationActionOptionAuthenticationRequired,
    UNNotificationActionOptionDestructive,
    UNNotificationActionOptionForeground
}
