/*
 * Draws a circular timeline onto a SkiaSharp canvas: a dark full track, a colored arc up to
 * today's event, centered LactationTranslation and DimTranslation text with an optional badge, and
 * event icons and labels around the ring. One shared instance keeps colors and geometry in fields.
 * GetTimelineWrapper wraps a result and picks the colors from its lactation status. PaintTimeline
 * then recomputes the geometry from the canvas bounds before drawing, so the colors always come
 * from the most recent non-null GetTimelineWrapper call. Fonts, images and the device OS come from
 * providers resolved through the MvvmCross IoC container at draw time.
 */
using ObroMex.Core.Enums;
using ObroMex.Core.IProviders;
using ObroMex.Core.Models.Enums;
using ObroMex.Core.Models.Timeline;
using ObroMex.Core.Models.Timeline.Wrappers;
using ObroMex.Core.Models.Timeline.Wrappers.Events;
using MvvmCross;
using SkiaSharp;
using System;
using static ObroMex.Core.Infra.ExtensionMethods.LinqExtentionMethods;

namespace ObroMex.Core.Helpers
{
    public class TimelineHelper
    {
        /// <summary>
        /// _rect is the square that bounds the ring, centered on the canvas, and _radios is half
        /// its width; CalcSizes sets both, and GetPointByAngle and every paint method read them.
        /// </summary>
        private SKRect _rect;
        private float _radios;
        private float _strokeWidth;
        private float _smallCircleImgSize;
        private float _smallCircleImgMargin;
        private float _rectSize;
        private float _circleSize;
        private float _rangelabalSize;
        private float _lactationLabalSize;
        private float _dimLabelTextSize;

        /// <summary>
        /// Set by SetTimelineColors: the background fills event circles, the unselected color draws
        /// the full track, and the selected color draws the progress arc and the outlines of passed
        /// events.
        /// </summary>
        private SKColor _backgroundColor;
        private SKColor _unselectedColor;
        private SKColor _selectedColor;

        private static TimelineHelper _instance;

        private TimelineHelper() { }

        /// <summary>
        /// Created lazily on first access; every caller shares the same fields, so preparing or
        /// painting one timeline changes the colors and geometry the next paint starts from.
        /// </summary>
        public static TimelineHelper Instance => _instance ?? (_instance = new TimelineHelper());

        public TimelineWrapper GetTimelineWrapper(ITimelineResult timelineRes)
        {
            TimelineWrapper result = null;

            // A null result returns null without touching the colors, so colors chosen for an
            // earlier wrapper stay in place.
            if (timelineRes != null)
            {
                result = new TimelineWrapper(timelineRes);
                SetTimelineColors(result.LactationStatus);
            }

            return result;
        }

        public void PaintTimeline(SKCanvas canvas, TimelineWrapper timeline)
        {
            // The canvas is cleared before the null check, so a null timeline leaves it empty
            // instead of showing the previous ring.
            canvas.Clear(SKColors.Transparent);

            if (timeline == null)
            {
                return;
            }

            CalcSizes(canvas.DeviceClipBounds);

            var paint = new SKPaint
            {
                IsAntialias = true,
                Style = SKPaintStyle.Stroke,
                Color = _unselectedColor,
                StrokeWidth = _strokeWidth,
                StrokeCap = SKStrokeCap.Round
            };

            var path = new SKPath();
            // AddArc takes degrees: the track starts at StartAngle and sweeps MaxValue degrees
            // clockwise.
            path.AddArc(_rect, timeline.StartAngle, timeline.MaxValue);
            canvas.DrawPath(path, paint);

            //Draw main events base on database
            var selectedPath = new SKPath();
            // The progress arc shares the track's start and stroke and sweeps to today's absolute
            // angle, so it covers the track and only the color differs.
            selectedPath.AddArc(_rect, timeline.StartAngle, timeline.TodayEvent.AbsolutePositionAngle);
            paint.Color = _selectedColor;
            canvas.DrawPath(selectedPath, paint);

            // Center text is painted before the events, so event icons and labels draw on top
            // where they overlap.
            PaintCenterTimelineData(timeline, canvas);
            PaintEvents(canvas, timeline);
        }

        private void SetTimelineColors(LactationStatuses lactationStatuses)
        {
            _backgroundColor = SKColor.Parse("#4e6f7a");
            _unselectedColor = SKColor.Parse("#003040");

            // Each heifer status shares its color with its non-heifer pair; any status not listed
            // gets the gray default.
            switch (lactationStatuses)
            {
                case LactationStatuses.HeiferReady:
                case LactationStatuses.Ready:
                    _selectedColor = SKColor.Parse("#BAD7D6");
                    break;

                case LactationStatuses.HeiferInseminated:
                case LactationStatuses.Inseminated:
                    _selectedColor = SKColor.Parse("#B6D458");

                    break;

                case LactationStatuses.HeiferOpen:
                case LactationStatuses.Open:
                    _selectedColor = SKColor.Parse("#E42420");

                    break;

                case LactationStatuses.HeiferPregnant:
                case LactationStatuses.Pregnant:
                    _selectedColor = SKColor.Parse("#1999D6");

                    break;

                case LactationStatuses.Dry:
                    _selectedColor = SKColor.Parse("#643E17");
                    break;

                case LactationStatuses.Fresh:
                    _selectedColor = SKColor.Parse("#B14C9B");
                    break;

                case LactationStatuses.Calf:
                case LactationStatuses.BullCalf:
                case LactationStatuses.BullCalfFinishing:
                    _selectedColor = SKColor.Parse("#9b95c9");
                    break;

                case LactationStatuses.Steer:
                    _selectedColor = SKColor.Parse("#DF9226");
                    break;

                case LactationStatuses.Heifer:
                case LactationStatuses.HeiferFinishing:
                    _selectedColor = SKColor.Parse("#CBCCCE");
                    break;

                default:
                    _selectedColor = SKColor.Parse("#59595C");
                    break;
            }
        }

        private void CalcSizes(SKRect deviceRect)
        {
            // Example with a 600x400 canvas: _rectSize = 400 and the stroke is min(20, round(20))
            // = 20, so the ring always fits the shorter side.
            _rectSize = Math.Min(deviceRect.Height, deviceRect.Size.Width);
            _strokeWidth = Math.Min(20f, (float)Math.Round(deviceRect.Height * 0.05));
            _smallCircleImgSize = _rectSize * 0.08f;

            // Ring size, stroke and label margin depend on the OS. On any other system _circleSize
            // and _smallCircleImgMargin keep their values from an earlier call, which are zero on
            // the first call.
            var os = Mvx.IoCProvider.Resolve<IDeviceInfoProvider>().GetDeviceOperationSystem();

            if (os == DeviceOperationSystem.Android)
            {
                _strokeWidth = Math.Min(30f, (float)Math.Round(deviceRect.Height * 0.05));
                // Continuing the example: 400 * 0.70 - 20 = 260, and with an icon size of 32 the
                // margin is max(60, 47) = 60.
                _circleSize = _rectSize * 0.70f - _strokeWidth;
                _smallCircleImgMargin = Math.Max(60, _smallCircleImgSize + 15);
            }
            else if (os == DeviceOperationSystem.IOS)
            {
                _strokeWidth = Math.Min(20f, (float)Math.Round(deviceRect.Height * 0.05));
                _circleSize = _rectSize * 0.70f - _strokeWidth;
                _smallCircleImgMargin = Math.Max(54, _smallCircleImgSize);
            }

            _rangelabalSize = (float)Math.Round(deviceRect.Height * 0.05);
            _lactationLabalSize = (float)Math.Round(deviceRect.Height * 0.07);
            _dimLabelTextSize = (float)Math.Round(deviceRect.Height * 0.06);

            // Centers the ring: with width 600, height 400 and ring 260, the corner is (170, 70).
            _rect = new SKRect()
            {
                Location = new SKPoint((deviceRect.Width - _circleSize) / 2.0f, (deviceRect.Height - _circleSize) / 2.0f),
                Size = new SKSize(_circleSize, _circleSize),
            };

            _radios = _rect.Size.Width / 2.0f;
        }

        private SKPoint GetPointByAngle(float angle, float inflate = 0)
        {
            // Converts degrees to radians by multiplying by pi/180.
            var portion = angle * 0.0174532925;

            // Gives a point on a circle around the ring center with radius _radios + inflate.
            // Because Skia's y axis points down, 0 degrees is to the right and 90 is straight
            // down. Example: ring at (170, 70) with radius 130 and angle 90 gives (300, 330).
            var x = (float)(_rect.Left + _radios + (_radios + inflate) * Math.Cos(portion));
            var y = (float)(_rect.Top + _radios + (_radios + inflate) * Math.Sin(portion));

            return new SKPoint(x, y);
        }

        /// <summary>
        /// Paint background and events
        /// </summary>
        private void PaintEvents(SKCanvas canvas, TimelineWrapper timeline)
        {
            if (timeline.IsNull() || timeline.Events.IsNullOrEmpty())
            {
                return;
            }

            // Paint events lines and images
            foreach (var timelineEvent in timeline.Events)
            {
                var eventPositionOnScrean = GetPointByAngle(timelineEvent.ReleativePositionAngle);

                // Today and expected-calving events get no icon, but they can still get a label
                // below.
                if (!(timelineEvent is TimelineTodayEvent) && !(timelineEvent is TimelineExpectedCalvingEvent))
                {
                    // Only the rect's location and size are used; CreateImage treats the location
                    // as the icon's center, not its corner.
                    var rect = SKRect.Create(eventPositionOnScrean.X, eventPositionOnScrean.Y, _smallCircleImgSize, _smallCircleImgSize);

                    // Generate Image
                    CreateImage(timelineEvent.ImagePath, timelineEvent.Number, timelineEvent.Passed, canvas, rect, timeline);
                }

                if (timelineEvent.EventLabel != null && !string.IsNullOrEmpty(timelineEvent.EventLabel.Text))
                {
                    // The label sits on a wider circle, _smallCircleImgMargin beyond the ring, so
                    // it clears the icons; the point is the horizontal center of the text
                    // baseline.
                    var positionPoint = GetPointByAngle(timelineEvent.EventLabel.Position, _smallCircleImgMargin);

                    // A new paint is built and the typeface is reloaded from file for every label.
                    var paint = new SKPaint()
                    {
                        Typeface = GetSKTypeface("GuardianSans-Medium"),
                        IsAntialias = true,
                        Style = SKPaintStyle.Fill,
                        Color = SKColors.White,
                        TextSize = _rangelabalSize,
                        TextAlign = SKTextAlign.Center
                    };

                    canvas.DrawText(timelineEvent.EventLabel.Text, positionPoint.X, positionPoint.Y, paint);
                }
            }
        }

        /// <summary>
        /// Paints center lactation and dim info
        /// </summary>
        private void PaintCenterTimelineData(TimelineWrapper timeline, SKCanvas canvas)
        {
            #region Fields
            // Texts

            canvas.DrawText(timeline.LactationTranslation ?? "",
                        _rect.Location.X + _rect.Size.Width * 0.5f,
                        _rect.Location.Y + _rect.Height * 0.45f,
                        new SKPaint
                        {
                            Typeface = GetSKTypeface("GuardianSans-Semibold"),
                            IsAntialias = true,
                            Style = SKPaintStyle.Fill,
                            Color = SKColors.White,
                            TextSize = _lactationLabalSize,
                            TextAlign = SKTextAlign.Center
                        });

            // Both texts are centered horizontally on the ring. Their y values are baselines at
            // 45% and 57% of the ring height, so the lactation text sits above the DimTranslation
            // text.
            canvas.DrawText(timeline.DimTranslation ?? "",
                        _rect.Location.X + _rect.Size.Width * 0.5f,
                        _rect.Location.Y + _rect.Height * 0.57f,
                        new SKPaint
                        {
                            Typeface = GetSKTypeface("GuardianSans-Light"),
                            IsAntialias = true,
                            Style = SKPaintStyle.Fill,
                            Color = SKColors.White,
                            TextSize = _dimLabelTextSize,
                            TextAlign = SKTextAlign.Center,
                        });

            #endregion

            #region Badge textview
            // == BADGE ==
            if (timeline.AnimalBadge != null && timeline.AnimalBadge.HasBadge)
            {
                var text = timeline.AnimalBadge.BadgeTitle;
                var paint = new SKPaint()
                {
                    Color = SKColors.White,
                    TextSize = (float)Math.Round(canvas.DeviceClipBounds.Height * 0.05),
                    Typeface = GetSKTypeface("GuardianSans-Medium")
                };

                // MeasureText fills bounds relative to the text origin on the baseline, so
                // bounds.Top is negative and Left may not be zero.
                var bounds = new SKRect();
                paint.MeasureText(text, ref bounds);
                // Centers on the whole canvas width rather than the ring; subtracting MidX
                // accounts for bounds not starting at x = 0.
                var x = (canvas.DeviceClipBounds.Width / 2.0f) - bounds.MidX;   // Center the horizontal position
                var y = _rect.Location.Y + _rect.Height * 0.75f;  // Shift the text to appear under the title

                var rectBadge = bounds;
                // Moves the measured box to where the text is drawn, then pads it 20 px left and
                // right and 10 px top and bottom to form the pill.
                rectBadge.Offset(x, y);
                rectBadge.Inflate(20, 10);
                // BadgeColor is parsed with SKColor.Parse, so it must be a color string Parse
                // accepts or the call throws.
                canvas.DrawRoundRect(rectBadge, 20, 30, new SKPaint()
                {
                    Style = SKPaintStyle.Fill,
                    Color = SKColor.Parse(timeline.AnimalBadge.BadgeColor)
                });
                // The text is drawn after the pill so it appears on top of it.
                canvas.DrawText(text, x, y, paint);
            }

            #endregion
        }

        /// <summary>
        /// Draws one event icon centered on rect.Location. The filled circle's radius equals the
        /// icon size, so the circle is twice the icon across. An outline, an optional number and
        /// the tinted image follow. isSelected is the event's Passed flag.
        /// </summary>
        private void CreateImage(string imgPath, int number, bool isSelected, SKCanvas canvas, SKRect rect, TimelineWrapper timeline)
        {


            // Create event circle
            var paint = new SKPaint()
            {
                Style = SKPaintStyle.Fill,
                Color = _backgroundColor,
                IsAntialias = true,
                StrokeWidth = 3
            };
            canvas.DrawCircle(rect.Location.X, rect.Location.Y, rect.Size.Height, paint);

            paint.Style = SKPaintStyle.Stroke;
            paint.Color = isSelected ? _selectedColor : SKColors.Black;

            // The same paint is reused in stroke style with width 3, so the outline traces the
            // filled circle's edge.
            canvas.DrawCircle(rect.Location.X, rect.Location.Y, rect.Size.Height, paint);

            //draw event image
            SKRect imagePoint;

            // A nonzero number is drawn left of center, and the image shifts right by a tenth of
            // its width. Example with size 32 at x = 300: the number starts at 276, and the
            // image's left edge is 287.2 instead of the centered 284.
            if (number != 0)
            {
                canvas.DrawText(number.ToString(), rect.Location.X - rect.Size.Width * 0.75f,
                    rect.Location.Y + rect.Size.Height * 0.25f,
                    new SKPaint()
                    {
                        IsAntialias = true,
                        Style = SKPaintStyle.Fill,
                        Color = isSelected ? SKColors.White : SKColors.Black,
                        TextSize = (float)Math.Round(canvas.DeviceClipBounds.Height * 0.04),
                        Typeface = GetSKTypeface("GuardianSans-Medium")
                    });

                imagePoint = SKRect.Create(rect.Location.X - rect.Size.Width * 0.4f, rect.Location.Y - rect.Size.Height * 0.5f, rect.Size.Width, rect.Size.Height);
            }
            else
            {
                imagePoint = SKRect.Create(rect.Location.X - rect.Size.Width * 0.5f, rect.Location.Y - rect.Size.Height * 0.5f, rect.Size.Width, rect.Size.Height);
            }

            // Null bytes or data that does not decode skip the image, but the circle and number
            // are already drawn.
            var imageByteArr = Mvx.IoCProvider.Resolve<IResourcesProvider>().GetImageByteArray(imgPath);

            if (imageByteArr != null)
            {
                using (var bitmap = SKBitmap.Decode(imageByteArr))
                {
                    if (bitmap != null)
                    {
                        // The lighting filter multiplies by white, which changes nothing, then
                        // adds the second color. Adding white turns every pixel of a passed
                        // event's image white while keeping alpha; adding black leaves the image
                        // as is.
                        canvas.DrawBitmap(bitmap, imagePoint, new SKPaint()
                        {
                            Style = SKPaintStyle.StrokeAndFill,
                            ColorFilter = SKColorFilter.CreateLighting(SKColors.White, isSelected ? SKColors.White : SKColors.Black)
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Each call resolves the resources provider and loads the .otf file again; nothing here
        /// caches the typeface.
        /// </summary>
        private SKTypeface GetSKTypeface(string fontName)
        {
            return SKTypeface.FromFile(Mvx.IoCProvider.Resolve<IResourcesProvider>().GetFontResourcePath(fontName, ".otf"));
        }
    }
}
