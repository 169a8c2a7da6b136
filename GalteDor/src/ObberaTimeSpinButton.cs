/*
 * Spin control for a time split into three two-way-bindable dependency properties: hour, minute
 * and an AM/PM designator string. Public mouse-button handlers choose which part is active, and
 * the StepUp and StepDown commands route through Increment or Decrement to that part's helper.
 * Hour and minute wrap around at their limits, while the AM/PM part toggles between the current
 * culture's designators. Whether AmPmValue is empty sets the hour range: 0–23 in 24-hour form,
 * 1–12 in 12-hour form. Coercion clamps values written from outside, such as from bindings, into
 * that range.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GalteDor
{
    public class ObberaTimeSpinButton : Control
    {
        private enum ChangeMode
        {
            Hour,
            Minute,
            AmPm
        }

        /// <summary>
        /// Active part that the step commands change; it starts on the hour and only the
        /// preview-mouse-down handlers change it.
        /// </summary>
        private ChangeMode _currentChangeMode = ChangeMode.Hour;

        /// <summary>
        /// Created once in the constructor and exposed through StepUp and StepDown; every
        /// value-changed callback calls RaiseCanExecuteChanged on both.
        /// </summary>
        private readonly AdHocCommand stepUp;
        private readonly AdHocCommand stepDown;

        public ObberaTimeSpinButton()
        {
            // CanExecute always returns true; range limits are handled by wrap-around in the step
            // helpers instead of by disabling the command.
            stepUp = new AdHocCommand { SetCanExecute = _ => true, SetExecute = _ => Increment() };
            stepDown = new AdHocCommand { SetCanExecute = _ => true, SetExecute = _ => Decrement() };
        }

        /// <summary>
        /// Steps the active part one unit up; in AmPm mode Increment and Decrement both perform the
        /// same toggle.
        /// </summary>
        public void Increment()
        {
            switch (_currentChangeMode)
            {
                case ChangeMode.Hour:
                    HourUp();
                    break;
                case ChangeMode.Minute:
                    MinuteUp();
                    break;
                case ChangeMode.AmPm:
                    AmPmUpDown();
                    break;
            }
        }

        public void Decrement()
        {
            switch (_currentChangeMode)
            {
                case ChangeMode.Hour:
                    HourDown();
                    break;
                case ChangeMode.Minute:
                    MinuteDown();
                    break;
                case ChangeMode.AmPm:
                    AmPmUpDown();
                    break;
            }
        }

        public ICommand StepUp { get { return stepUp; } }
        public ICommand StepDown { get { return stepDown; } }

        #region HourValue Code
        /// <summary>
        /// Registered under the name "HourValue", which is the name bindings must use; every write
        /// goes through coerceCurrentHourValue before the changed callback runs.
        /// </summary>
        public static readonly DependencyProperty ValueHourProperty =
            DependencyProperty.Register("HourValue", typeof(int),
                                        typeof(ObberaTimeSpinButton), new FrameworkPropertyMetadata()
                                        {
                                            BindsTwoWayByDefault = true,
                                            CoerceValueCallback = coerceCurrentHourValue,
                                            PropertyChangedCallback = onCurrentHourValueChanged
                                        }
                );

        /// <summary>
        /// Runs after a coerced value actually changes and tells both commands to re-query
        /// CanExecute.
        /// </summary>
        private static void onCurrentHourValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var tb = (ObberaTimeSpinButton)d;
            tb.stepUp.RaiseCanExecuteChanged();
            tb.stepDown.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Clamps rather than wraps. With AmPmValue "PM", a written 0 becomes 1 and 15 becomes 12;
        /// with AmPmValue empty, -1 becomes 0 and 24 becomes 23. Wrap-around happens only in HourUp
        /// and HourDown.
        /// </summary>
        private static object coerceCurrentHourValue(DependencyObject d, object valueBox)
        {
            var value = (int)valueBox;
            var sh = (ObberaTimeSpinButton)d;
            if (value < sh.HourMinimum)
                return sh.HourMinimum;
            if (value > sh.HourMaximum)
                return sh.HourMaximum;
            return value;
        }

        public int HourValue
        {
            get { return (int)GetValue(ValueHourProperty); }
            set { SetValue(ValueHourProperty, value); }
        }

        /// <summary>
        /// Reads AmPmValue on every access, so the limit follows the current form: 1 when a
        /// designator is set, 0 otherwise.
        /// </summary>
        public int HourMinimum
        {
            get
            {
                return !string.IsNullOrEmpty(AmPmValue) ? 1 : 0;
            }
        }

        public int HourMaximum
        {
            get
            {
                return !string.IsNullOrEmpty(AmPmValue) ? 12 : 23;
            }
        }

        /// <summary>
        /// Selects the hour as the part the step commands act on; no value changes.
        /// </summary>
        public void OnPreviewMouseDownHourValue(object sender, MouseButtonEventArgs e)
        {
            _currentChangeMode = ChangeMode.Hour;
        }

        /// <summary>
        /// Wraps past the maximum: in 24-hour form 23 steps up to 0, and in 12-hour form 12 steps
        /// up to 1. The designator is not toggled when the hour wraps.
        /// </summary>
        private void HourUp()
        {
            if (HourValue < HourMaximum)
                HourValue += 1;
            else
                HourValue = HourMinimum;
        }

        /// <summary>
        /// Reverse wrap: 0 steps down to 23 in 24-hour form, and 1 steps down to 12 in 12-hour
        /// form.
        /// </summary>
        private void HourDown()
        {
            if (HourValue > HourMinimum)
                HourValue -= 1;
            else
                HourValue = HourMaximum;
        }

        #endregion

        #region MinuteValue Code
        /// <summary>
        /// Registered as "MinuteValue" and uses the same two-way, coerce-then-notify flow as the
        /// hour.
        /// </summary>
        public static readonly DependencyProperty ValueMinuteProperty =
            DependencyProperty.Register("MinuteValue", typeof(int),
                                        typeof(ObberaTimeSpinButton), new FrameworkPropertyMetadata()
                                        {
                                            BindsTwoWayByDefault = true,
                                            CoerceValueCallback = coerceCurrentMinuteValue,
                                            PropertyChangedCallback = onCurrentMinuteValueChanged
                                        }
                );

        private static void onCurrentMinuteValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var tb = (ObberaTimeSpinButton)d;
            tb.stepUp.RaiseCanExecuteChanged();
            tb.stepDown.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Clamps a written minute into 0–59; for example, 75 becomes 59 and -5 becomes 0.
        /// </summary>
        private static object coerceCurrentMinuteValue(DependencyObject d, object valueBox)
        {
            var value = (int)valueBox;
            var sh = (ObberaTimeSpinButton)d;
            if (value < sh.MinuteMinimum)
                return sh.MinuteMinimum;
            if (value > sh.MinuteMaximum)
                return sh.MinuteMaximum;
            return value;
        }

        public int MinuteValue
        {
            get { return (int)GetValue(ValueMinuteProperty); }
            set { SetValue(ValueMinuteProperty, value); }
        }

        /// <summary>
        /// The minute range is fixed at 0–59 in both 12-hour and 24-hour form.
        /// </summary>
        public int MinuteMinimum
        {
            get
            {
                return 0;
            }
        }

        public int MinuteMaximum
        {
            get
            {
                return 59;
            }
        }

        public void OnPreviewMouseDownMinuteValue(object sender, MouseButtonEventArgs e)
        {
            _currentChangeMode = ChangeMode.Minute;
        }

        /// <summary>
        /// 59 steps up to 0 without carrying into the hour; MinuteDown likewise turns 0 into 59
        /// without borrowing.
        /// </summary>
        private void MinuteUp()
        {
            if (MinuteValue < MinuteMaximum)
                MinuteValue += 1;
            else
                MinuteValue = MinuteMinimum;
        }

        private void MinuteDown()
        {
            if (MinuteValue > MinuteMinimum)
                MinuteValue -= 1;
            else
                MinuteValue = MinuteMaximum;
        }
        #endregion

        #region AmPmValue Code
        /// <summary>
        /// Registered as "AmPmValue"; whether it is empty switches the hour limits between 24-hour
        /// and 12-hour form.
        /// </summary>
        public static readonly DependencyProperty ValueAmPmProperty =
            DependencyProperty.Register("AmPmValue", typeof(string),
                                        typeof(ObberaTimeSpinButton), new FrameworkPropertyMetadata()
                                        {
                                            BindsTwoWayByDefault = true,
                                            CoerceValueCallback = coerceCurrentAmPmValue,
                                            PropertyChangedCallback = onCurrentAmPmValueChanged
                                        }
                );

        private static void onCurrentAmPmValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var tb = (ObberaTimeSpinButton)d;
            tb.stepUp.RaiseCanExecuteChanged();
            tb.stepDown.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Returns the value unchanged, so any string is accepted, including one that matches
        /// neither designator.
        /// </summary>
        private static object coerceCurrentAmPmValue(DependencyObject d, object valueBox)
        {
            return valueBox;
        }

        public string AmPmValue
        {
            get { return (string)GetValue(ValueAmPmProperty); }
            set { SetValue(ValueAmPmProperty, value); }
        }

        /// <summary>
        /// AmPm mode can be entered only in 12-hour form; when AmPmValue is empty, the click leaves
        /// the previous mode in place.
        /// </summary>
        public void OnPreviewMouseDownAmPmValue(object sender, MouseButtonEventArgs e)
        {
            if (!string.IsNullOrEmpty(AmPmValue))
                _currentChangeMode = ChangeMode.AmPm;
        }

        private void AmPmUpDown()
        {
            // In 24-hour form there is no designator to toggle.
            if (string.IsNullOrEmpty(AmPmValue)) return;

            var amDesignator = CultureInfo.CurrentCulture.DateTimeFormat.AMDesignator;
            var pmDesignator = CultureInfo.CurrentCulture.DateTimeFormat.PMDesignator;
            // string.Equals is ordinal and case-sensitive, so "am" does not match "AM". A value
            // that matches neither culture designator is left unchanged, and stepping then does
            // nothing.
            if (AmPmValue.Equals(amDesignator))
                AmPmValue = pmDesignator;
            else if (AmPmValue.Equals(pmDesignator))
                AmPmValue = amDesignator;
        }
        #endregion
    }
}
