// Stand-in for the Android platform as Xamarin exposes it: Android.Media (AudioManager,
// MediaPlayer, RingtoneManager). Headless: what would sound is printed as a line.
using System;
using Android.Content;
using Android.Runtime;

namespace Android.Media
{
    public enum Stream
    {
        Music = 3,
        Alarm = 4
    }

    public enum AudioFocus
    {
        Gain = 1,
        Loss = -1
    }

    public enum AudioFocusRequest
    {
        Granted = 1
    }

    public enum RingtoneType
    {
        Ringtone = 1,
        Notification = 2,
        Alarm = 4
    }

    public class AudioManager : Java.Lang.Object
    {
        static readonly AudioManager instance = new AudioManager();

        // The listener holding the focus, if any; a new request takes it from the one before.
        public IOnAudioFocusChangeListener FocusOwner { get; private set; }

        public static AudioManager FromContext(Context context)
        {
            return instance;
        }

        public virtual AudioFocusRequest RequestAudioFocus(IOnAudioFocusChangeListener l, Stream streamType, AudioFocus durationHint)
        {
            // Focus is always granted here; Android can refuse a request with a failed result, for
            // example during a phone call.
            var previous = FocusOwner;
            FocusOwner = l;
            if (previous != null && previous != l)
                previous.OnAudioFocusChange(AudioFocus.Loss);
            return AudioFocusRequest.Granted;
        }

        public virtual AudioFocusRequest AbandonAudioFocus(IOnAudioFocusChangeListener l)
        {
            if (FocusOwner == l)
                FocusOwner = null;
            return AudioFocusRequest.Granted;
        }

        public interface IOnAudioFocusChangeListener : IJavaObject
        {
            void OnAudioFocusChange(AudioFocus focusChange);
        }
    }

    public class MediaPlayer : Java.Lang.Object
    {
        Stream stream = Stream.Music;
        bool prepared;
        bool released;

        public event EventHandler Prepared;

        public virtual void SetDataSource(Java.IO.FileDescriptor fd, long offset, long length) { }

        public virtual void SetAudioStreamType(Stream streamtype)
        {
            stream = streamtype;
        }

        public virtual void SetVolume(float leftVolume, float rightVolume) { }

        public virtual void PrepareAsync()
        {
            // Prepared is raised inside this call, before PrepareAsync returns; Android raises it
            // later, once preparation finishes in the background.
            prepared = true;
            Prepared?.Invoke(this, EventArgs.Empty);
        }

        public virtual void SeekTo(int msec) { }

        public virtual void Start()
        {
            if (!prepared || released)
                throw new InvalidOperationException("MediaPlayer not prepared");
            Android.Runtime.StandIn.Print("[sound] media player plays on the " + stream.ToString().ToLowerInvariant() + " stream");
        }

        public virtual void Release()
        {
            released = true;
        }
    }

    public class RingtoneManager : Java.Lang.Object
    {
        public static Android.Net.Uri GetDefaultUri(RingtoneType type)
        {
            return Android.Net.Uri.Parse("content://settings/system/" + (type == RingtoneType.Notification ? "notification_sound" : type == RingtoneType.Alarm ? "alarm_alert" : "ringtone"));
        }
    }
}
