/*
 * Stands in for the Windows API entries (user32, kernel32) the add-in P/Invokes and Mono lacks.
 * Windows are those of Mono's own System.Windows.Forms (its X11 driver, reached through the
 * embedding API of the running runtime); the screen and cursors come from the X server.
 */
#include <dlfcn.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

typedef intptr_t HWND;
typedef struct mono Mono; /* any runtime object: image, class, method, field, managed object */

extern Mono *mono_image_loaded(const char *name);
extern Mono *mono_class_from_name(Mono *image, const char *ns, const char *name);
extern Mono *mono_class_get_method_from_name(Mono *klass, const char *name, int argc);
extern Mono *mono_class_get_field_from_name(Mono *klass, const char *name);
extern Mono *mono_class_vtable(Mono *domain, Mono *klass);
extern Mono *mono_domain_get(void);
extern Mono *mono_runtime_invoke(Mono *method, void *obj, void **args, Mono **exc);
extern void *mono_object_unbox(Mono *obj);
extern Mono *mono_object_get_class(Mono *obj);
extern void mono_field_get_value(Mono *obj, Mono *field, void *value);
extern void mono_field_static_get_value(Mono *vtable, Mono *field, void *value);
extern char *mono_array_addr_with_size(Mono *array, int size, uintptr_t index);
extern uintptr_t mono_array_length(Mono *array);
extern char *mono_string_to_utf8(Mono *s);
extern void mono_free(void *p);
extern void *mono_threads_enter_gc_unsafe_region(void **stackdata);
extern void mono_threads_exit_gc_unsafe_region(void *cookie, void **stackdata);

/* Managed objects are touched only between these two, where the collector sees this thread. */
#define MANAGED_BEGIN void *gc_top, *gc = mono_threads_enter_gc_unsafe_region(&gc_top)
#define MANAGED_END mono_threads_exit_gc_unsafe_region(gc, &gc_top)

static Mono *swf_class(const char *name)
{
	Mono *image = mono_image_loaded("System.Windows.Forms");
	return image ? mono_class_from_name(image, "System.Windows.Forms", name) : NULL;
}

/* Calls a static method of System.Windows.Forms; NULL when it fails. */
static Mono *swf_call(const char *klass, const char *name, int argc, void **args)
{
	Mono *k = swf_class(klass), *m, *exc = NULL, *r;
	if (!k || !(m = mono_class_get_method_from_name(k, name, argc)))
		return NULL;
	r = mono_runtime_invoke(m, NULL, args, &exc);
	return exc ? NULL : r;
}

static intptr_t swf_word(const char *name, int argc, void **args, int size)
{
	intptr_t v = 0;
	MANAGED_BEGIN;
	Mono *r = swf_call("XplatUI", name, argc, args);
	if (r)
		memcpy(&v, mono_object_unbox(r), size);
	MANAGED_END;
	return v;
}

static void field(Mono *obj, const char *name, void *value)
{
	mono_field_get_value(obj, mono_class_get_field_from_name(mono_object_get_class(obj), name), value);
}

/* Mono's record of a window (Hwnd); call between MANAGED_BEGIN and MANAGED_END. */
static Mono *window_object(HWND h)
{
	void *args[] = { &h };
	return h ? swf_call("Hwnd", "ObjectFromHandle", 1, args) : NULL;
}

/* ---- X server: window geometry, cursors (libX11 and libXcursor, loaded at run time) */

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static void *dpy;
static unsigned long root;
static int x_tried, have_xcursor;
static void *(*XOpenDisplay)(const char *);
static unsigned long (*XDefaultRootWindow)(void *);
static int (*XGetGeometry)(void *, unsigned long, unsigned long *, int *, int *, unsigned *, unsigned *, unsigned *, unsigned *);
static int (*XTranslateCoordinates)(void *, unsigned long, unsigned long, int, int, int *, int *, unsigned long *);
static int (*XSync)(void *, int), (*XFreeCursor)(void *, unsigned long);
static struct xcursor_image { unsigned version, size, width, height, xhot, yhot, delay; uint32_t *pixels; } *(*XcursorImageCreate)(int, int);
static unsigned long (*XcursorImageLoadCursor)(void *, void *);
static void (*XcursorImageDestroy)(void *);
#define SYM(lib, f) (*(void **)&f = dlsym(lib, #f))

/* Opens the display once; call with the lock held. */
static void *display(void)
{
	void *x, *c;
	if (x_tried)
		return dpy;
	x_tried = 1;
	x = dlopen("libX11.so.6", RTLD_LAZY);
	if (x && SYM(x, XOpenDisplay) && SYM(x, XDefaultRootWindow) && SYM(x, XGetGeometry) && SYM(x, XTranslateCoordinates)
	    && SYM(x, XSync) && SYM(x, XFreeCursor) && (dpy = XOpenDisplay(NULL)))
		root = XDefaultRootWindow(dpy);
	c = dlopen("libXcursor.so.1", RTLD_LAZY);
	have_xcursor = c && SYM(c, XcursorImageCreate) && SYM(c, XcursorImageLoadCursor) && SYM(c, XcursorImageDestroy);
	return dpy;
}

static unsigned long root_window(void)
{
	pthread_mutex_lock(&lock);
	display();
	pthread_mutex_unlock(&lock);
	return root;
}

/* ---- small tables: registered messages, window longs, cursors */

struct node { struct node *next; intptr_t a, b, c; char name[]; };
static struct node *messages, *longs, *cursors;

static void add(struct node **list, intptr_t a, intptr_t b, intptr_t c, const char *name)
{
	struct node *n = calloc(1, sizeof *n + (name ? strlen(name) + 1 : 0));
	n->a = a, n->b = b, n->c = c;
	if (name)
		strcpy(n->name, name);
	n->next = *list;
	*list = n;
}

static int drop(struct node **list, intptr_t a)
{
	for (struct node **p = list; *p; p = &(*p)->next)
		if ((*p)->a == a) {
			struct node *n = *p;
			*p = n->next;
			free(n);
			return 1;
		}
	return 0;
}

/* ---- kernel32 */

/* The user's locale from LC_ALL, LC_MESSAGES or LANG (e.g. de_DE.UTF-8); 1033 (en-US) otherwise. */
int GetUserDefaultLCID(void)
{
	static const struct { const char *name; int lcid; } ids[] = {
		{ "en_US", 1033 }, { "en_GB", 2057 }, { "en_AU", 3081 }, { "en_CA", 4105 }, { "en_IE", 6153 },
		{ "de_DE", 1031 }, { "de_CH", 2055 }, { "de_AT", 3079 }, { "fr_FR", 1036 }, { "fr_BE", 2060 },
		{ "fr_CA", 3084 }, { "fr_CH", 4108 }, { "es_ES", 3082 }, { "es_MX", 2058 }, { "it_IT", 1040 },
		{ "nl_NL", 1043 }, { "nl_BE", 2067 }, { "pt_BR", 1046 }, { "pt_PT", 2070 }, { "ru_RU", 1049 },
		{ "uk_UA", 1058 }, { "pl_PL", 1045 }, { "cs_CZ", 1029 }, { "sk_SK", 1051 }, { "hu_HU", 1038 },
		{ "ro_RO", 1048 }, { "bg_BG", 1026 }, { "el_GR", 1032 }, { "tr_TR", 1055 }, { "sv_SE", 1053 },
		{ "da_DK", 1030 }, { "nb_NO", 1044 }, { "fi_FI", 1035 }, { "ja_JP", 1041 }, { "ko_KR", 1042 },
		{ "zh_CN", 2052 }, { "zh_TW", 1028 }, { "he_IL", 1037 }, { "ar_SA", 1025 },
	};
	const char *v = getenv("LC_ALL");
	size_t i, n;
	if (!v || !*v)
		v = getenv("LC_MESSAGES");
	if (!v || !*v)
		v = getenv("LANG");
	if (!v || !*v)
		return 1033;
	n = strcspn(v, ".@");
	for (i = 0; i < sizeof ids / sizeof *ids; i++)
		if (n == 5 && !strncmp(v, ids[i].name, 5))
			return ids[i].lcid;
	for (i = 0; i < sizeof ids / sizeof *ids; i++)
		if (n >= 2 && !strncmp(v, ids[i].name, 2) && (n == 2 || v[2] == '_'))
			return ids[i].lcid;
	return 1033;
}

/* ---- user32: messages, delivered through Mono's own message queue */

int IsWindow(HWND h);

uint32_t RegisterWindowMessage(const char *name)
{
	uint32_t id = 0xC000;
	struct node *n;
	if (!name || !*name)
		return 0;
	pthread_mutex_lock(&lock);
	for (n = messages; n && strcasecmp(n->name, name); n = n->next)
		;
	if (n)
		id = n->a;
	else if (messages)
		id = messages->a + 1;
	if (!n && id <= 0xFFFF)
		add(&messages, id, 0, 0, name);
	pthread_mutex_unlock(&lock);
	return id <= 0xFFFF ? id : 0;
}

/* Queued for the window's thread as Mono's PostMessage does; its loop hands it to WndProc. */
int PostMessage(HWND h, int msg, intptr_t w, intptr_t l)
{
	void *args[] = { &h, &msg, &w, &l };
	if (h && !IsWindow(h))
		return 0;
	return (uint8_t)swf_word("PostMessage", 4, args, 1);
}

int PostMessageW(HWND h, int msg, intptr_t w, intptr_t l) { return PostMessage(h, msg, w, l); }

/* Mono's SendMessage: synchronous on the window's own thread; from another thread it is queued
 * for that thread's loop and 0 comes back at once. */
intptr_t SendMessage(HWND h, int msg, intptr_t w, intptr_t l)
{
	void *args[] = { &h, &msg, &w, &l };
	return swf_word("SendMessage", 4, args, sizeof(intptr_t));
}

intptr_t SendMessageW(HWND h, int msg, intptr_t w, intptr_t l) { return SendMessage(h, msg, w, l); }

/* ---- user32: windows */

int IsWindow(HWND h)
{
	int found;
	if (h && (unsigned long)h == root_window())
		return 1;
	MANAGED_BEGIN;
	found = window_object(h) != NULL;
	MANAGED_END;
	return found;
}

/* Mono's windows take UTF-16 text, as Unicode windows do. */
int IsWindowUnicode(HWND h) { return IsWindow(h); }

/* The active window as Mono's X11 driver sees it, or the desktop (the root window) when none is
 * (Mono keeps a closed window as the active one until another is activated). */
HWND GetForegroundWindow(void)
{
	HWND h = swf_word("GetActive", 0, NULL, sizeof(HWND));
	uint8_t zombie = 1;
	if (h) {
		MANAGED_BEGIN;
		Mono *o = window_object(h);
		if (o)
			field(o, "zombie", &zombie);
		MANAGED_END;
	}
	return h && !zombie ? h : (HWND)root_window();
}

struct rect { int left, top, right, bottom; };

/* The window's place on the screen (from the X server) and its size as Mono keeps it. */
int GetWindowRect(HWND h, struct rect *r)
{
	unsigned long x_window = 0, parent, child;
	unsigned w = 0, ht = 0, x_w, x_h, border, depth;
	int x, y, ok = 0;
	if (h && (unsigned long)h == root_window())
		x_window = h;
	else if (h) {
		MANAGED_BEGIN;
		Mono *o = window_object(h);
		if (o) {
			field(o, "whole_window", &x_window);
			field(o, "width", &w);
			field(o, "height", &ht);
		}
		MANAGED_END;
	}
	pthread_mutex_lock(&lock);
	if (x_window && display() && XGetGeometry(dpy, x_window, &parent, &x, &y, &x_w, &x_h, &border, &depth)
	    && XTranslateCoordinates(dpy, x_window, root, 0, 0, &x, &y, &child)) {
		r->left = x, r->top = y, r->right = x + (w ? w : x_w), r->bottom = y + (ht ? ht : x_h);
		ok = 1;
	}
	pthread_mutex_unlock(&lock);
	return ok;
}

int GetWindowText(HWND h, char *buf, int size)
{
	int n = 0;
	Mono *text = NULL;
	void *args[] = { &h, &text };
	if (size <= 0)
		return 0;
	if (!IsWindow(h))
		return buf[0] = 0;
	MANAGED_BEGIN;
	if (swf_call("XplatUI", "GetText", 2, args) && text) {
		char *s = mono_string_to_utf8(text);
		n = snprintf(buf, size, "%s", s);
		n = n < size ? n : size - 1;
		mono_free(s);
	}
	MANAGED_END;
	buf[n] = 0;
	return n;
}

/* Mono keeps no window classes: each of its windows is a Windows Forms window of one class. */
static const char window_class[] = "WindowsForms10.Window.8.app.0";

int GetClassName(HWND h, char *buf, int size)
{
	if (size <= 0 || !IsWindow(h))
		return 0;
	snprintf(buf, size, "%s", (unsigned long)h == root ? "#32769" : window_class); /* root: the desktop */
	return strlen(buf);
}

/* The key state Mono's X11 keyboard keeps per virtual key: 0x80 down, 0x01 toggled. */
short GetKeyState(int vk)
{
	uint8_t state = 0;
	MANAGED_BEGIN;
	Mono *k = swf_class("XplatUIX11"), *keyboard = NULL, *table = NULL;
	Mono *f = k ? mono_class_get_field_from_name(k, "Keyboard") : NULL;
	if (f)
		mono_field_static_get_value(mono_class_vtable(mono_domain_get(), k), f, &keyboard);
	if (keyboard)
		field(keyboard, "key_state_table", &table);
	if (table && (uintptr_t)(vk & 0xFF) < mono_array_length(table))
		state = *mono_array_addr_with_size(table, 1, vk & 0xFF);
	MANAGED_END;
	return (short)((state & 0x80 ? 0xFF80 : 0) | (state & 1));
}

/* ---- user32: window longs and procedures; values are kept so that what is set reads back */

static intptr_t default_procedure(HWND h, int msg, intptr_t w, intptr_t l) { return SendMessage(h, msg, w, l); }

static intptr_t get_long(HWND h, int index)
{
	intptr_t v = index == -4 ? (intptr_t)default_procedure : 0; /* GWL_WNDPROC: Mono's dispatch */
	pthread_mutex_lock(&lock);
	for (struct node *n = longs; n; n = n->next)
		if (n->a == h && n->b == index) {
			v = n->c;
			break;
		}
	pthread_mutex_unlock(&lock);
	return v;
}

static intptr_t set_long(HWND h, int index, intptr_t value)
{
	intptr_t old = get_long(h, index);
	struct node *n;
	pthread_mutex_lock(&lock);
	for (n = longs; n && !(n->a == h && n->b == index); n = n->next)
		;
	if (n)
		n->c = value;
	else
		add(&longs, h, index, value, NULL);
	pthread_mutex_unlock(&lock);
	return old;
}

intptr_t GetWindowLong(HWND h, int index) { return (int)get_long(h, index); }
intptr_t GetWindowLongW(HWND h, int index) { return (int)get_long(h, index); }
intptr_t GetWindowLongPtr(HWND h, int index) { return get_long(h, index); }
intptr_t GetWindowLongPtrW(HWND h, int index) { return get_long(h, index); }
intptr_t SetWindowLong(HWND h, int index, int value) { return (int)set_long(h, index, value); }
intptr_t SetWindowLongW(HWND h, int index, int value) { return (int)set_long(h, index, value); }
intptr_t SetWindowLongPtr(HWND h, int index, intptr_t value) { return set_long(h, index, value); }
intptr_t SetWindowLongPtrW(HWND h, int index, intptr_t value) { return set_long(h, index, value); }

/* ---- user32: cursors become X cursors (0 when the data or the display cannot make one) */

static unsigned rd16(const unsigned char *p) { return p[0] | p[1] << 8; }
static unsigned rd32(const unsigned char *p) { return rd16(p) | rd16(p + 2) << 16; }

/* A device-independent bitmap with the AND mask after it, as icon and cursor resources hold. */
static intptr_t dib_cursor(const unsigned char *p, size_t size, int xhot, int yhot)
{
	unsigned long cursor = 0;
	int w, h, bpp, alpha = 0;
	unsigned colors, stride, mask_stride, header;
	const unsigned char *palette, *bits, *mask;
	uint32_t *px;
	if (size < 40 || (header = rd32(p)) < 40 || header > size || rd32(p + 16) != 0)
		return 0;
	w = (int)rd32(p + 4), h = (int)rd32(p + 8) / 2, bpp = rd16(p + 14), colors = rd32(p + 32);
	if (w <= 0 || h <= 0 || w > 256 || h > 256 || (bpp != 1 && bpp != 4 && bpp != 8 && bpp != 24 && bpp != 32))
		return 0;
	if (bpp <= 8 && (!colors || colors > 256u))
		colors = 1u << bpp;
	stride = (w * bpp + 31) / 32 * 4, mask_stride = (w + 31) / 32 * 4;
	palette = p + header, bits = palette + (bpp <= 8 ? colors * 4 : 0), mask = bits + stride * h;
	if ((size_t)(mask + mask_stride * h - p) > size || !(px = malloc(w * h * 4)))
		return 0;
	for (int y = 0; y < h; y++)
		for (int x = 0; x < w; x++) {
			const unsigned char *row = bits + stride * (h - 1 - y);
			uint32_t c;
			if (bpp == 32)
				c = rd32(row + 4 * x);
			else if (bpp == 24)
				c = row[3 * x] | row[3 * x + 1] << 8 | row[3 * x + 2] << 16;
			else {
				unsigned i = row[x * bpp / 8] >> (8 - bpp - x * bpp % 8) & ((1u << bpp) - 1);
				c = i < colors ? rd32(palette + 4 * i) & 0xFFFFFF : 0;
			}
			alpha |= c >> 24 != 0;
			px[y * w + x] = c;
		}
	for (int y = 0; y < h; y++)
		for (int x = 0; x < w; x++) {
			uint32_t c = px[y * w + x], a = c >> 24;
			if (alpha) /* Xcursor takes premultiplied ARGB */
				c = a << 24 | ((c >> 16 & 255) * a / 255) << 16 | ((c >> 8 & 255) * a / 255) << 8 | (c & 255) * a / 255;
			else
				c = mask[mask_stride * (h - 1 - y) + x / 8] >> (7 - x % 8) & 1 ? 0 : c | 0xFF000000;
			px[y * w + x] = c;
		}
	pthread_mutex_lock(&lock);
	if (display() && have_xcursor) {
		struct xcursor_image *image = XcursorImageCreate(w, h);
		image->xhot = xhot < w ? xhot : w - 1, image->yhot = yhot < h ? yhot : h - 1;
		memcpy(image->pixels, px, w * h * 4);
		cursor = XcursorImageLoadCursor(dpy, image);
		XcursorImageDestroy(image);
		XSync(dpy, 0); /* Mono's own connection uses the id next */
		if (cursor)
			add(&cursors, cursor, 0, 0, NULL);
	}
	pthread_mutex_unlock(&lock);
	free(px);
	return cursor;
}

/* Cursor resources start with the hot spot; icons have theirs in the middle. */
intptr_t CreateIconFromResource(const unsigned char *bits, uint32_t size, int icon, uint32_t version)
{
	if (!bits || size < 4)
		return 0;
	if (icon)
		return dib_cursor(bits, size, (int)rd32(bits + 4) / 2, (int)rd32(bits + 8) / 4);
	return dib_cursor(bits + 4, size - 4, rd16(bits), rd16(bits + 2));
}

int DestroyIcon(intptr_t cursor)
{
	pthread_mutex_lock(&lock);
	int found = drop(&cursors, cursor);
	if (found)
		XFreeCursor(dpy, cursor);
	pthread_mutex_unlock(&lock);
	return found;
}
