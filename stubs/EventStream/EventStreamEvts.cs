// Stand-in for the EventStream event types (namespace SingleSDKForUnity): one class per kind of
// event, holding the fields it sends.
namespace SingleSDKForUnity
{
    public abstract class EventStreamEvt
    {
        public abstract string Name { get; }
        public abstract string Describe();
    }

    public class EventStreamPayEvt : EventStreamEvt
    {
        public readonly string goods_id;
        public readonly string price;
        public readonly string currency_type;

        public EventStreamPayEvt(string goods_id, string price, string currency_type)
        {
            this.goods_id = goods_id;
            this.price = price;
            this.currency_type = currency_type;
        }

        public override string Name { get { return "pay"; } }
        public override string Describe() { return "goods_id=" + goods_id + " price=" + price + " currency_type=" + currency_type; }
    }

    public class EventStreamButtonClickEvt : EventStreamEvt
    {
        public readonly string button_id;
        public readonly string element_id;

        public EventStreamButtonClickEvt(string button_id, string element_id)
        {
            this.button_id = button_id;
            this.element_id = element_id;
        }

        public override string Name { get { return "button_click"; } }
        public override string Describe() { return "button_id=" + button_id + " element_id=" + element_id; }
    }

    public class EventStreamAppStateEvt : EventStreamEvt
    {
        public readonly string event_name;

        public EventStreamAppStateEvt(string event_name)
        {
            this.event_name = event_name;
        }

        public override string Name { get { return "app_state"; } }
        public override string Describe() { return "event_name=" + event_name; }
    }

    public class EventStreamLevelStateEvt : EventStreamEvt
    {
        public readonly string event_name;
        public readonly string map_id;
        public readonly int level_result;
        public readonly int level_stars;

        public EventStreamLevelStateEvt(string event_name, string map_id, int level_result, int level_stars)
        {
            this.event_name = event_name;
            this.map_id = map_id;
            this.level_result = level_result;
            this.level_stars = level_stars;
        }

        public override string Name { get { return "level_state"; } }
        public override string Describe()
        {
            return "event_name=" + event_name + " map_id=" + map_id + " level_result=" + level_result + " level_stars=" + level_stars;
        }
    }

    public class EventStreamItemStateEvt : EventStreamEvt
    {
        public readonly string event_name;
        public readonly string item_name;
        public readonly int item_amount;
        public readonly string reason;

        public EventStreamItemStateEvt(string event_name, string item_name, int item_amount, string reason)
        {
            this.event_name = event_name;
            this.item_name = item_name;
            this.item_amount = item_amount;
            this.reason = reason;
        }

        public override string Name { get { return "item_state"; } }
        public override string Describe()
        {
            return "event_name=" + event_name + " item_name=" + item_name + " item_amount=" + item_amount + " reason=" + reason;
        }
    }
}
