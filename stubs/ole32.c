/* A plain stand-in for what Windows and the TsDBAccessLib server provide, for running the
   library under Mono where there is no COM: the COM runtime's CoCreateInstance, and the server's
   DBCore and DBDriver objects with their connection points. Built into libole32.so, which Mono
   loads for "ole32.dll". Only the members the library calls; objects live until the process ends.
   The core is the server itself: Connect keeps the host and port and opens no socket. */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <stddef.h>

typedef int32_t HRESULT;
typedef uint16_t *BSTR;
typedef struct { uint32_t d1; uint16_t d2, d3; uint8_t d4[8]; } GUID;
typedef struct {
	uint16_t vt, reserved[3];
	union { int32_t lVal; double dblVal; BSTR bstrVal; uint8_t raw[16]; };
} VARIANT;
typedef void *const *Vtbl;

#define S_OK 0
#define E_NOTIMPL ((HRESULT)0x80004001)
#define E_NOINTERFACE ((HRESULT)0x80004002)
#define E_FAIL ((HRESULT)0x80004005)
#define E_INVALIDARG ((HRESULT)0x80070057)
#define REGDB_E_CLASSNOTREG ((HRESULT)0x80040154)
#define CONNECT_E_NOCONNECTION ((HRESULT)0x80040200)
#define VT_BSTR 8

static const GUID CLSID_DBCore = { 0xB6240555, 0x1CF3, 0x44A3, { 0x8D, 0x1E, 0x19, 0xC8, 0x6E, 0x08, 0x51, 0xD1 } };
static const GUID IID_IUnknown = { 0x00000000, 0x0000, 0x0000, { 0xC0, 0, 0, 0, 0, 0, 0, 0x46 } };
static const GUID IID_IDBCore = { 0xF0ECFBD0, 0x2227, 0x4A12, { 0x9A, 0x8E, 0xE1, 0xFB, 0xC0, 0xD4, 0x88, 0xF5 } };
static const GUID IID_IDBDriver = { 0xF5DD7AD3, 0x7747, 0x42AA, { 0x93, 0x75, 0x7E, 0xF3, 0x62, 0x9B, 0x45, 0xC2 } };
static const GUID IID_IDBCoreEvents = { 0x9821DA84, 0xC3C0, 0x4BD1, { 0xA6, 0x3C, 0xC5, 0xAB, 0x15, 0xC0, 0xDB, 0x85 } };
static const GUID IID_IDBDriverEvents = { 0x1DA3B940, 0xC200, 0x4FF5, { 0x88, 0x72, 0x01, 0x83, 0x46, 0x2D, 0xE1, 0x12 } };
static const GUID IID_IConnectionPointContainer = { 0xB196B284, 0xBAB4, 0x101A, { 0xB6, 0x9C, 0x00, 0xAA, 0x00, 0x34, 0x1D, 0x07 } };
static const GUID IID_IConnectionPoint = { 0xB196B286, 0xBAB4, 0x101A, { 0xB6, 0x9C, 0x00, 0xAA, 0x00, 0x34, 0x1D, 0x07 } };

/* The server's objects: a dual interface, a connection point container and its one connection point. */
typedef struct { uint32_t cookie; void *sink; } Sink;
typedef struct Obj Obj;
typedef struct { Vtbl vtbl; Obj *owner; Sink *sinks; int count; uint32_t nextCookie; } Point;
struct Obj { Vtbl vtbl; Vtbl containerVtbl; Point point; const GUID *iid, *events; uint32_t refs; };
typedef struct { BSTR name; VARIANT value; int watched; } Tag;
typedef struct { Obj obj; BSTR name; Tag *tags; int count; } Driver;
typedef struct { Obj obj; int open; BSTR host; uint16_t port; Driver **drivers; int count; } Core;

static int same(const GUID *a, const GUID *b) { return memcmp(a, b, sizeof(GUID)) == 0; }
static HRESULT not_impl(void) { return E_NOTIMPL; }

/* A BSTR as Mono makes and frees it: its length in bytes, then the characters, then a 0 character. */
static BSTR bstr_copy(BSTR s)
{
	if (!s)
		return NULL;
	uint32_t bytes = ((uint32_t *)s)[-1];
	char *m = malloc(4 + bytes + 2);
	memcpy(m, &bytes, 4);
	memcpy(m + 4, s, bytes);
	m[4 + bytes] = m[5 + bytes] = 0;
	return (BSTR)(m + 4);
}
static uint32_t bstr_bytes(BSTR s) { return s ? ((uint32_t *)s)[-1] : 0; }
static int bstr_equal(BSTR a, BSTR b) { return bstr_bytes(a) == bstr_bytes(b) && memcmp(a, b, bstr_bytes(a)) == 0; }
static void variant_copy(VARIANT *to, const VARIANT *from)
{
	*to = *from;
	if (from->vt == VT_BSTR)
		to->bstrVal = bstr_copy(from->bstrVal);
}
static void variant_clear(VARIANT *v)
{
	if (v->vt == VT_BSTR && v->bstrVal)
		free((char *)v->bstrVal - 4);
	memset(v, 0, sizeof *v);
}

static uint32_t obj_add_ref(Obj *self) { return ++self->refs; }
static uint32_t obj_release(Obj *self) { return --self->refs; }
static HRESULT obj_query_interface(Obj *self, const GUID *iid, void **out)
{
	if (same(iid, &IID_IUnknown) || same(iid, self->iid))
		*out = self;
	else if (same(iid, &IID_IConnectionPointContainer))
		*out = &self->containerVtbl;
	else
		return *out = NULL, E_NOINTERFACE;
	obj_add_ref(self);
	return S_OK;
}

#define CONTAINER_OBJ(p) ((Obj *)((char *)(p) - offsetof(Obj, containerVtbl)))
static HRESULT container_query_interface(void *self, const GUID *iid, void **out) { return obj_query_interface(CONTAINER_OBJ(self), iid, out); }
static uint32_t container_add_ref(void *self) { return obj_add_ref(CONTAINER_OBJ(self)); }
static uint32_t container_release(void *self) { return obj_release(CONTAINER_OBJ(self)); }
static HRESULT container_find_connection_point(void *self, const GUID *iid, void **out)
{
	Obj *obj = CONTAINER_OBJ(self);
	if (!same(iid, obj->events))
		return *out = NULL, CONNECT_E_NOCONNECTION;
	*out = &obj->point;
	obj_add_ref(obj);
	return S_OK;
}
static void *const containerVtbl[] = { container_query_interface, container_add_ref, container_release, not_impl, container_find_connection_point };

static HRESULT point_query_interface(Point *self, const GUID *iid, void **out)
{
	if (!same(iid, &IID_IUnknown) && !same(iid, &IID_IConnectionPoint))
		return *out = NULL, E_NOINTERFACE;
	*out = self;
	obj_add_ref(self->owner);
	return S_OK;
}
static uint32_t point_add_ref(Point *self) { return obj_add_ref(self->owner); }
static uint32_t point_release(Point *self) { return obj_release(self->owner); }
/* Keeps the sink's source interface, which the events are called on. */
static HRESULT point_advise(Point *self, void *sink, uint32_t *cookie)
{
	void *events;
	HRESULT hr = ((HRESULT (*)(void *, const GUID *, void **))(*(Vtbl *)sink)[0])(sink, self->owner->events, &events);
	if (hr < 0)
		return hr;
	self->sinks = realloc(self->sinks, (self->count + 1) * sizeof(Sink));
	self->sinks[self->count++] = (Sink){ *cookie = ++self->nextCookie, events };
	return S_OK;
}
static HRESULT point_unadvise(Point *self, uint32_t cookie)
{
	for (int i = 0; i < self->count; i++)
		if (self->sinks[i].cookie == cookie) {
			void *sink = self->sinks[i].sink;
			memmove(&self->sinks[i], &self->sinks[i + 1], (--self->count - i) * sizeof(Sink));
			((uint32_t (*)(void *))(*(Vtbl *)sink)[2])(sink);
			return S_OK;
		}
	return CONNECT_E_NOCONNECTION;
}
static void *const pointVtbl[] = { point_query_interface, point_add_ref, point_release, not_impl, not_impl, point_advise, point_unadvise, not_impl };

static void obj_init(Obj *obj, void *const *vtbl, const GUID *iid, const GUID *events)
{
	*obj = (Obj){ vtbl, containerVtbl, { pointVtbl, obj }, iid, events, 1 };
}
/* Events are called at vtable slot 7 of each advised sink. */
#define SINK_EVENT(sink) ((*(Vtbl *)(sink))[7])

/* DBDriver: keeps its tags, and raises OnTagValueChange for a watched tag that is set. */
static Tag *driver_tag(Driver *self, int32_t tagId)
{
	return tagId >= 1 && tagId <= self->count ? &self->tags[tagId - 1] : NULL;
}
static HRESULT driver_get_tag_id(Driver *self, BSTR tagName, int32_t *tagId)
{
	if (bstr_bytes(tagName) == 0)
		return E_INVALIDARG;
	for (int i = 0; i < self->count; i++)
		if (bstr_equal(self->tags[i].name, tagName))
			return *tagId = i + 1, S_OK;
	self->tags = realloc(self->tags, (self->count + 1) * sizeof(Tag));
	self->tags[self->count] = (Tag){ bstr_copy(tagName) };
	*tagId = ++self->count;
	return S_OK;
}
static HRESULT driver_watch(Driver *self, int32_t tagId, int watched)
{
	Tag *tag = driver_tag(self, tagId);
	if (!tag)
		return E_INVALIDARG;
	tag->watched = watched;
	return S_OK;
}
static HRESULT driver_connect_tag(Driver *self, int32_t tagId) { return driver_watch(self, tagId, 1); }
static HRESULT driver_disconnect_tag(Driver *self, int32_t tagId) { return driver_watch(self, tagId, 0); }
static HRESULT driver_get_tag_value(Driver *self, int32_t tagId, VARIANT *value)
{
	Tag *tag = driver_tag(self, tagId);
	if (!tag)
		return E_INVALIDARG;
	variant_copy(value, &tag->value);
	return S_OK;
}
static HRESULT driver_set_tag_value(Driver *self, int32_t tagId, VARIANT value)
{
	Tag *tag = driver_tag(self, tagId);
	if (!tag)
		return E_INVALIDARG;
	variant_clear(&tag->value);
	variant_copy(&tag->value, &value);
	Point *point = &self->obj.point;
	for (int i = 0; tag->watched && i < point->count; i++) {
		VARIANT copy;
		variant_copy(&copy, &tag->value);
		((HRESULT (*)(void *, int32_t, VARIANT))SINK_EVENT(point->sinks[i].sink))(point->sinks[i].sink, tagId, copy);
		variant_clear(&copy);
	}
	return S_OK;
}
static void *const driverVtbl[] = { obj_query_interface, obj_add_ref, obj_release, not_impl, not_impl, not_impl, not_impl,
	driver_get_tag_id, driver_connect_tag, driver_disconnect_tag, driver_get_tag_value, driver_set_tag_value };

/* DBCore: a session, the drivers by name, and OnShutdown when the session ends. */
static HRESULT core_connect(Core *self, BSTR host, uint16_t port)
{
	free(self->host ? (char *)self->host - 4 : NULL);
	self->host = bstr_copy(host);
	self->port = port;
	self->open = 1;
	return S_OK;
}
static HRESULT core_disconnect(Core *self)
{
	Point *point = &self->obj.point;
	self->open = 0;
	for (int i = 0; i < point->count; i++)
		((HRESULT (*)(void *))SINK_EVENT(point->sinks[i].sink))(point->sinks[i].sink);
	return S_OK;
}
static HRESULT core_get_driver(Core *self, BSTR name, void **driver)
{
	if (!self->open)
		return *driver = NULL, E_FAIL;
	for (int i = 0; i < self->count; i++)
		if (bstr_equal(self->drivers[i]->name, name))
			return obj_query_interface(&self->drivers[i]->obj, &IID_IDBDriver, driver);
	Driver *made = calloc(1, sizeof(Driver));
	obj_init(&made->obj, driverVtbl, &IID_IDBDriver, &IID_IDBDriverEvents);
	made->name = bstr_copy(name);
	self->drivers = realloc(self->drivers, (self->count + 1) * sizeof(Driver *));
	self->drivers[self->count++] = made;
	*driver = made;
	return S_OK;
}
static void *const coreVtbl[] = { obj_query_interface, obj_add_ref, obj_release, not_impl, not_impl, not_impl, not_impl,
	core_connect, core_disconnect, core_get_driver };

HRESULT CoCreateInstance(const GUID *clsid, void *outer, uint32_t context, const GUID *iid, void **out)
{
	if (!same(clsid, &CLSID_DBCore))
		return *out = NULL, REGDB_E_CLASSNOTREG;
	Core *core = calloc(1, sizeof(Core));
	obj_init(&core->obj, coreVtbl, &IID_IDBCore, &IID_IDBCoreEvents);
	HRESULT hr = obj_query_interface(&core->obj, iid, out);
	obj_release(&core->obj);
	return hr;
}
