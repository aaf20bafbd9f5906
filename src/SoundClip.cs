/*
 * Wraps a SoundPlayer whose sound is loaded up front, so creation yields either a loaded clip or
 * null.
 */
using System;
using System.Media;

internal class SoundClip
{
    public SoundPlayer? player;

    private SoundClip(SoundPlayer player)
    {
        this.player = player;
    }

    public static SoundClip? Create(string? source)
    {
        try
        {
            source = source?.Replace("file://", "");
            SoundPlayer player = new(source);
            player.Load();
            return new SoundClip(player);
        }
        catch (Exception)
        {
            return null;
        }
    }

    public void PlaySynchronously()
    {
        player?.PlaySync();
    }

    public void Play()
    {
        player?.Play();
    }

    public void Stop()
    {
        player?.Stop();
    }
}
