// Stands in for the Blend SDK library System.Windows.Interactivity, which the NuGet registry does
// not serve: behaviours, triggers and actions that attach to a WPF element, the collections that
// attach what is added to them, and the Interaction attached properties that hold them.
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Reflection;
using System.Windows.Markup;
using System.Windows.Media.Animation;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/expression/2010/interactivity", "System.Windows.Interactivity")]
[assembly: XmlnsPrefix("http://schemas.microsoft.com/expression/2010/interactivity", "i")]

namespace System.Windows.Interactivity
{
    /// <summary>An object that can be attached to one element.</summary>
    public interface IAttachedObject
    {
        /// <summary>
        /// This interface lacks the AssociatedObject property that the Blend SDK's IAttachedObject
        /// declares alongside Attach and Detach.
        /// </summary>
        void Attach(DependencyObject dependencyObject);

        void Detach();
    }

    /// <summary>Base of behaviours, triggers and actions: keeps the element it is attached to.</summary>
    public abstract class AttachedObjectBase : Animatable, IAttachedObject
    {
        private readonly Type _associatedType;
        private DependencyObject _associatedObject;

        protected AttachedObjectBase(Type associatedType)
        {
            _associatedType = associatedType;
        }

        protected DependencyObject AssociatedObjectCore => _associatedObject;

        public void Attach(DependencyObject dependencyObject)
        {
            if (ReferenceEquals(dependencyObject, _associatedObject))
            {
                return;
            }

            if (_associatedObject != null)
            {
                throw new InvalidOperationException("The object is already attached to another element.");
            }

            if (dependencyObject != null && !_associatedType.IsInstanceOfType(dependencyObject))
            {
                throw new InvalidOperationException($"{GetType().Name} cannot be attached to {dependencyObject.GetType().Name}.");
            }

            WritePreamble();
            _associatedObject = dependencyObject;
            WritePostscript();
            if (dependencyObject != null)
            {
                OnAttached();
            }
        }

        public void Detach()
        {
            if (_associatedObject == null)
            {
                return;
            }

            OnDetaching();
            WritePreamble();
            _associatedObject = null;
            WritePostscript();
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }

        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(GetType());
        }
    }

    /// <summary>A behaviour attached to an element.</summary>
    public abstract class Behavior : AttachedObjectBase
    {
        internal Behavior(Type associatedType)
            : base(associatedType)
        {
        }
    }

    /// <summary>A behaviour attached to an element of type <typeparamref name="T"/>.</summary>
    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        protected Behavior()
            : base(typeof(T))
        {
        }

        protected T AssociatedObject => (T)AssociatedObjectCore;
    }

    /// <summary>An action that a trigger invokes.</summary>
    public abstract class TriggerAction : AttachedObjectBase
    {
        public static readonly DependencyProperty IsEnabledProperty =
            DependencyProperty.Register(nameof(IsEnabled), typeof(bool), typeof(TriggerAction), new PropertyMetadata(true));

        internal TriggerAction(Type associatedType)
            : base(associatedType)
        {
        }

        public bool IsEnabled
        {
            get => (bool)GetValue(IsEnabledProperty);
            set => SetValue(IsEnabledProperty, value);
        }

        internal void CallInvoke(object parameter)
        {
            if (IsEnabled)
            {
                Invoke(parameter);
            }
        }

        protected abstract void Invoke(object parameter);
    }

    /// <summary>An action attached to an element of type <typeparamref name="T"/>.</summary>
    public abstract class TriggerAction<T> : TriggerAction where T : DependencyObject
    {
        protected TriggerAction()
            : base(typeof(T))
        {
        }

        protected T AssociatedObject => (T)AssociatedObjectCore;
    }

    /// <summary>A trigger that invokes its actions.</summary>
    [ContentProperty("Actions")]
    public abstract class TriggerBase : AttachedObjectBase
    {
        private static readonly DependencyPropertyKey ActionsPropertyKey =
            DependencyProperty.RegisterReadOnly(nameof(Actions), typeof(TriggerActionCollection), typeof(TriggerBase), new FrameworkPropertyMetadata());

        public static readonly DependencyProperty ActionsProperty = ActionsPropertyKey.DependencyProperty;

        internal TriggerBase(Type associatedType)
            : base(associatedType)
        {
            SetValue(ActionsPropertyKey, new TriggerActionCollection());
        }

        public TriggerActionCollection Actions => (TriggerActionCollection)GetValue(ActionsProperty);

        protected DependencyObject AssociatedObject => AssociatedObjectCore;

        /// <summary>
        /// The actions run straight away in this stub, whereas the Blend SDK's TriggerBase first
        /// raises a PreviewInvoke event, and a handler of that event can cancel the invocation.
        /// </summary>
        protected void InvokeActions(object parameter)
        {
            foreach (var action in Actions)
            {
                action.CallInvoke(parameter);
            }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            Actions.Attach(AssociatedObject);
        }

        protected override void OnDetaching()
        {
            Actions.Detach();
            base.OnDetaching();
        }
    }

    /// <summary>A trigger attached to an element of type <typeparamref name="T"/>.</summary>
    public abstract class TriggerBase<T> : TriggerBase where T : DependencyObject
    {
        protected TriggerBase()
            : base(typeof(T))
        {
        }

        protected new T AssociatedObject => (T)AssociatedObjectCore;
    }

    /// <summary>A trigger that invokes its actions when an event of its source is raised.</summary>
    public abstract class EventTriggerBase : TriggerBase<DependencyObject>
    {
        /// <summary>
        /// In this stub only SourceObject can choose the event source, whereas the Blend SDK's
        /// EventTriggerBase also has a SourceName property that finds the source element by name.
        /// </summary>
        public static readonly DependencyProperty SourceObjectProperty =
            DependencyProperty.Register(nameof(SourceObject), typeof(object), typeof(EventTriggerBase),
                new PropertyMetadata(null, (d, e) => ((EventTriggerBase)d).OnSourceChanged()));

        private object _source;
        private EventInfo _event;
        private Delegate _handler;

        public object SourceObject
        {
            get => GetValue(SourceObjectProperty);
            set => SetValue(SourceObjectProperty, value);
        }

        protected abstract string GetEventName();

        protected virtual void OnEvent(EventArgs eventArgs)
        {
            InvokeActions(eventArgs);
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            OnSourceChanged();
        }

        protected override void OnDetaching()
        {
            Unhook();
            base.OnDetaching();
        }

        private void OnSourceChanged()
        {
            Unhook();
            var source = SourceObject ?? AssociatedObject;
            var eventName = GetEventName();
            if (source == null || string.IsNullOrEmpty(eventName))
            {
                return;
            }

            var eventInfo = source.GetType().GetEvent(eventName);
            if (eventInfo == null)
            {
                throw new ArgumentException($"{source.GetType().Name} has no event {eventName}.");
            }

            var invoke = GetType().GetMethod(nameof(OnEventRaised), BindingFlags.NonPublic | BindingFlags.Instance);
            _handler = Delegate.CreateDelegate(eventInfo.EventHandlerType, this, invoke);
            eventInfo.AddEventHandler(source, _handler);
            _source = source;
            _event = eventInfo;
        }

        private void Unhook()
        {
            if (_source != null)
            {
                _event.RemoveEventHandler(_source, _handler);
                _source = null;
                _event = null;
                _handler = null;
            }
        }

        private void OnEventRaised(object sender, EventArgs eventArgs)
        {
            OnEvent(eventArgs);
        }
    }

    /// <summary>A trigger that listens to the event named by <see cref="EventName"/>.</summary>
    public class EventTrigger : EventTriggerBase
    {
        public static readonly DependencyProperty EventNameProperty =
            DependencyProperty.Register(nameof(EventName), typeof(string), typeof(EventTrigger), new PropertyMetadata("Loaded"));

        public EventTrigger()
        {
        }

        public EventTrigger(string eventName)
        {
            EventName = eventName;
        }

        public string EventName
        {
            get => (string)GetValue(EventNameProperty);
            set => SetValue(EventNameProperty, value);
        }

        protected override string GetEventName()
        {
            return EventName;
        }
    }

    /// <summary>A collection that attaches every item to the element it is attached to.</summary>
    public abstract class AttachableCollection<T> : FreezableCollection<T>, IAttachedObject
        where T : DependencyObject, IAttachedObject
    {
        private readonly List<T> _snapshot = new List<T>();
        private DependencyObject _associatedObject;

        internal AttachableCollection()
        {
            ((INotifyCollectionChanged)this).CollectionChanged += OnCollectionChanged;
        }

        public void Attach(DependencyObject dependencyObject)
        {
            if (ReferenceEquals(dependencyObject, _associatedObject))
            {
                return;
            }

            if (_associatedObject != null)
            {
                throw new InvalidOperationException("The collection is already attached to another element.");
            }

            _associatedObject = dependencyObject;
            foreach (var item in this)
            {
                item.Attach(dependencyObject);
            }
        }

        public void Detach()
        {
            foreach (var item in this)
            {
                item.Detach();
            }

            _associatedObject = null;
        }

        /// <summary>
        /// In this stub an item that is already in the collection can be added again, unlike the
        /// Blend SDK, which throws InvalidOperationException for a duplicate item.
        /// </summary>
        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (var item in _snapshot)
            {
                if (!Contains(item))
                {
                    item.Detach();
                }
            }

            foreach (var item in this)
            {
                if (!_snapshot.Contains(item) && _associatedObject != null)
                {
                    item.Attach(_associatedObject);
                }
            }

            _snapshot.Clear();
            _snapshot.AddRange(this);
        }
    }

    public sealed class BehaviorCollection : AttachableCollection<Behavior>
    {
        protected override Freezable CreateInstanceCore() => new BehaviorCollection();
    }

    public sealed class TriggerCollection : AttachableCollection<TriggerBase>
    {
        protected override Freezable CreateInstanceCore() => new TriggerCollection();
    }

    public class TriggerActionCollection : AttachableCollection<TriggerAction>
    {
        protected override Freezable CreateInstanceCore() => new TriggerActionCollection();
    }

    /// <summary>The attached properties that hold an element's behaviours and triggers.</summary>
    public static class Interaction
    {
        private static readonly DependencyProperty BehaviorsProperty =
            DependencyProperty.RegisterAttached("ShadowBehaviors", typeof(BehaviorCollection), typeof(Interaction),
                new FrameworkPropertyMetadata(OnCollectionChanged));

        private static readonly DependencyProperty TriggersProperty =
            DependencyProperty.RegisterAttached("ShadowTriggers", typeof(TriggerCollection), typeof(Interaction),
                new FrameworkPropertyMetadata(OnCollectionChanged));

        public static BehaviorCollection GetBehaviors(DependencyObject obj)
        {
            var behaviors = (BehaviorCollection)obj.GetValue(BehaviorsProperty);
            if (behaviors == null)
            {
                behaviors = new BehaviorCollection();
                obj.SetValue(BehaviorsProperty, behaviors);
            }

            return behaviors;
        }

        public static TriggerCollection GetTriggers(DependencyObject obj)
        {
            var triggers = (TriggerCollection)obj.GetValue(TriggersProperty);
            if (triggers == null)
            {
                triggers = new TriggerCollection();
                obj.SetValue(TriggersProperty, triggers);
            }

            return triggers;
        }

        private static void OnCollectionChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            (e.OldValue as IAttachedObject)?.Detach();
            (e.NewValue as IAttachedObject)?.Attach(obj);
        }
    }
}
