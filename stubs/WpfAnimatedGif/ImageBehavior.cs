// Stand-in for the WpfAnimatedGif image behaviour: AnimatedSource shows a GIF in an Image and cycles its frames.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace WpfAnimatedGif;

/// <summary>Attached behaviour that shows an animated image in an <see cref="Image"/>.</summary>
public static class ImageBehavior
{
    /// <summary>The image to show; a multi-frame GIF plays in a loop.</summary>
    public static readonly DependencyProperty AnimatedSourceProperty =
        DependencyProperty.RegisterAttached("AnimatedSource", typeof(ImageSource), typeof(ImageBehavior),
            new PropertyMetadata(null, AnimatedSourceChanged));

    private static readonly DependencyProperty AnimationControllerProperty =
        DependencyProperty.RegisterAttached("AnimationController", typeof(ImageAnimationController), typeof(ImageBehavior));

    public static ImageSource GetAnimatedSource(Image image) => (ImageSource)image.GetValue(AnimatedSourceProperty);

    public static void SetAnimatedSource(Image image, ImageSource value) => image.SetValue(AnimatedSourceProperty, value);

    /// <summary>The controller of the image's animation; never null (without a GIF, Play and Pause do nothing).</summary>
    public static ImageAnimationController GetAnimationController(Image image)
    {
        var controller = (ImageAnimationController)image.GetValue(AnimationControllerProperty);
        if (controller == null)
        {
            controller = new ImageAnimationController(image, null);
            image.SetValue(AnimationControllerProperty, controller);
        }
        return controller;
    }

    private static void AnimatedSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is Image image)
        {
            image.SetValue(AnimationControllerProperty, new ImageAnimationController(image, (ImageSource)e.NewValue));
        }
    }
}

/// <summary>Plays and pauses the frame animation of one image.</summary>
public class ImageAnimationController
{
    /// <summary>Frame time when the GIF gives none (1/10 s).</summary>
    private static readonly TimeSpan DefaultFrameDelay = TimeSpan.FromMilliseconds(100);

    private readonly AnimationClock _clock;

    internal ImageAnimationController(Image image, ImageSource source)
    {
        image.ApplyAnimationClock(Image.SourceProperty, null);
        image.Source = source;

        var frames = (source as BitmapFrame)?.Decoder?.Frames;
        if (frames == null || frames.Count < 2) return;

        var animation = new ObjectAnimationUsingKeyFrames { RepeatBehavior = RepeatBehavior.Forever };
        TimeSpan time = TimeSpan.Zero;
        foreach (BitmapFrame frame in frames)
        {
            animation.KeyFrames.Add(new DiscreteObjectKeyFrame(frame, KeyTime.FromTimeSpan(time)));
            // GIF frame delays are stored in hundredths of a second.
            object delay = (frame.Metadata as BitmapMetadata)?.GetQuery("/grctlext/Delay");
            time += delay is ushort hundredths && hundredths > 0 ? TimeSpan.FromMilliseconds(hundredths * 10) : DefaultFrameDelay;
        }
        animation.Duration = time;
        _clock = animation.CreateClock();
        image.ApplyAnimationClock(Image.SourceProperty, _clock);
    }

    /// <summary>Resumes the animation.</summary>
    public void Play() => _clock?.Controller.Resume();

    /// <summary>Pauses the animation on the current frame.</summary>
    public void Pause() => _clock?.Controller.Pause();
}
