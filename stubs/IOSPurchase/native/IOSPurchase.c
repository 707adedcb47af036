/* Stand-in for the iOS in-app purchase plug-in's native side: the functions that the game's
 * IOSPay declares with DllImport("__Internal"). Billing is not available here: the products and
 * their prices are this stand-in's own list, and every purchase ends as cancelled. Answers go to
 * the game through the managed side's send function, as UnitySendMessage(object, method, message);
 * a NULL object means a log line. */
#include <stdio.h>
#include <string.h>

typedef void (*send_message_fn)(const char *object_name, const char *method, const char *message);

static send_message_fn send_message;

static const char *RECEIVER = "IOSPay";

static const struct { const char *product_id; const char *price; } PRODUCTS[] = {
    { "diamond_60", "$0.99" },
    { "diamond_300", "$4.99" },
    { "diamond_980", "$14.99" },
};

void IOSPurchase_SetSendMessage(send_message_fn fn)
{
    send_message = fn;
}

static void send(const char *object_name, const char *method, const char *message)
{
    if (send_message) send_message(object_name, method, message);
}

static const char *find_price(const char *product_id)
{
    size_t i;
    if (!product_id) return NULL;
    for (i = 0; i < sizeof(PRODUCTS) / sizeof(PRODUCTS[0]); i++)
        if (strcmp(PRODUCTS[i].product_id, product_id) == 0) return PRODUCTS[i].price;
    return NULL;
}

void InitIAPManager(void)
{
    send(NULL, NULL, "InitIAPManager");
}

/* Whether this device may make payments. */
int IsProductAvailable(void)
{
    return 1;
}

/* Answers RecivePriceInfo("productId|price"); an unknown product gets no answer, only a log line. */
void RequstProductInfo(const char *product_id)
{
    char line[256];
    const char *price = find_price(product_id);
    if (!price) {
        snprintf(line, sizeof line, "RequstProductInfo: invalid product %s", product_id ? product_id : "(null)");
        send(NULL, NULL, line);
        return;
    }
    snprintf(line, sizeof line, "%s|%s", product_id, price);
    send(RECEIVER, "RecivePriceInfo", line);
}

/* Billing never succeeds here: the purchase ends as cancelled. */
void BuyProduct(const char *product_id)
{
    char line[256];
    snprintf(line, sizeof line, "BuyProduct %s: billing not available", product_id ? product_id : "(null)");
    send(NULL, NULL, line);
    send(RECEIVER, "UserCancelledBuy", "cancelled");
}
