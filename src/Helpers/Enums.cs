/*
 * Plain enums used across the helpers. Direction and Orientation list none first, so their default
 * value is none. ZoneType declares no members, which leaves 0 as its only value in use.
 */
namespace RalroLix.Helpers
{
    public enum PathFolderType
    {
        texts,
        images,
        sounds,
        speech,
        locale,
        content
    }

    public enum PathFileType
    {
        locale,
        content,
        gameInfo
    }

    public enum Fade
    {
        In,
        Out
    }

    public enum AudioControl
    {
        Stop,
        Pause,
        Play,
        Unpause
    }

    public enum Direction
    {
        none,
        left,
        right,
        up,
        down
    }

    public enum Orientation
    {
        none,
        horizontal,
        vertical
    }

    public enum ZoneType
    {
    }
}
