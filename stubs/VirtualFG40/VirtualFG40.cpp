// Stand-in for VirtualFG40.dll, the maker's camera runtime, and for its camera. Neither can be
// had here, so this library simulates two virtual cameras in memory and computes every answer
// from the calls it gets. It exports the ST_ functions that VirtualFG40Library.cs declares, with
// C signatures that match its marshalling. VirtualFG40.targets builds it with g++ into a file
// named VirtualFG40.dll beside the assemblies that load it.
#include <opencv2/imgproc.hpp>

#include <algorithm>
#include <chrono>
#include <condition_variable>
#include <cstdint>
#include <cstring>
#include <memory>
#include <mutex>
#include <string>
#include <thread>
#include <vector>

#define EXPORT extern "C" __attribute__((visibility("default")))

namespace {

enum {
    MCAM_ERR_SUCCESS = 0,
    MCAM_ERR_NOT_INITIALIZED = -1002,
    MCAM_ERR_RESOURCE_IN_USE = -1004,
    MCAM_ERR_ACCESS_DENIED = -1005,
    MCAM_ERR_INVALID_HANDLE = -1006,
    MCAM_ERR_INVALID_ID = -1007,
    MCAM_ERR_INVALID_PARAMETER = -1009,
    MCAM_ERR_TIMEOUT = -1011,
    MCAM_ERR_ABORT = -1012,
    MCAM_ERR_NOT_AVAILABLE = -1014,
    MCAM_ERR_INVALID_ADDRESS = -1015,
    MCAM_ERR_INVALID_BUFFER_SIZE = -10005,
};

enum { EVENT_NEW_IMAGE = 0, EVENT_GRAB_ERROR = 1, EVENT_EXPOSURE_END = 16, EVENT_DEVICE_DISCONNECT = 32 };

struct ErrorText { int code; const char* name; const char* text; };

// The constant names of VirtualFG40Library and the summary text it gives for each.
const ErrorText kErrors[] = {
    {0, "MCAM_ERR_SUCCESS", "No error."},
    {-1001, "MCAM_ERR_ERROR", "Unspecified error."},
    {-1002, "MCAM_ERR_NOT_INITIALIZED", "Function or Object has not been initialized."},
    {-1003, "MCAM_ERR_NOT_IMPLEMENTED", "Function not implemented."},
    {-1004, "MCAM_ERR_RESOURCE_IN_USE", "Resource is already in use."},
    {-1005, "MCAM_ERR_ACCESS_DENIED", "Access permission has not."},
    {-1006, "MCAM_ERR_INVALID_HANDLE", "Handle is invalid."},
    {-1007, "MCAM_ERR_INVALID_ID", "ID of device is invalid."},
    {-1008, "MCAM_ERR_NO_DATA", "Data is not exist."},
    {-1009, "MCAM_ERR_INVALID_PARAMETER", "One or more argument is invalid."},
    {-1010, "MCAM_ERR_IO", "There are input or output error."},
    {-1011, "MCAM_ERR_TIMEOUT", "Working is not complete and is overtime."},
    {-1012, "MCAM_ERR_ABORT", "Working is aborted by user."},
    {-1013, "MCAM_ERR_INVALID_BUFFER", "Specified buffer is invalid."},
    {-1014, "MCAM_ERR_NOT_AVAILABLE", "Resource is unavailable."},
    {-1015, "MCAM_ERR_INVALID_ADDRESS", "Register address is invalid."},
    {-10000, "MCAM_ERR_NOT_OPEN_DEVICE", "Device cannot opened."},
    {-10001, "MCAM_ERR_NO_DEVICE", "Device is not exist."},
    {-10002, "MCAM_ERR_RESOURCE_USED", "Resource is already used."},
    {-10003, "MCAM_ERR_NO_SYSTEM", "Not exist valid system."},
    {-10004, "MCAM_ERR_NOT_OPEN_SYSTEM", "System cannot initialized."},
    {-10005, "MCAM_ERR_INVALID_BUFFER_SIZE", "Image buffer size is invalid."},
    {-10006, "MCAM_ERR_XML_PARSE", "Parsing of the device XML was failed."},
    {-10007, "MCAM_ERR_EXTERNAL_LOAD_LIBRARY", "Linked library in external could not be found."},
};

enum class Kind { Int, Float, Bool, Enum, Str, Cmd };

struct Entry { std::string name; int value; };

struct Node {
    std::string name;
    Kind kind;
    bool readOnly = false;
    int i = 0, imin = 0, imax = 0, inc = 1;
    double f = 0, fmin = 0, fmax = 0;
    std::vector<Entry> entries;
    size_t e = 0;                // index of the current entry
    std::string s;
    size_t smax = 0;
    std::string selector;        // a bool node keeps one value per entry of this node
    std::vector<bool> b = std::vector<bool>(1, false);
};

typedef int (*ImageCallback)(int, void*, void*);
typedef int (*EventCallback)(int, void*);

const int kWidthMax = 1280, kHeightMax = 1024, kMemorySize = 0x10000;

struct Device {
    std::string model, serial, version, mac, ip;
    std::vector<Node> nodes;
    std::vector<std::vector<Node>> userSets;     // Default, UserSet1 to UserSet3
    std::vector<uint8_t> memory = std::vector<uint8_t>(kMemorySize);
    bool open = false, detailedLog = false;
    int lastError = MCAM_ERR_SUCCESS;

    bool acquiring = false;
    int framesLeft = -1;                          // -1 while Continuous
    uint32_t frameNumber = 0;
    int triggers = 0;                             // software triggers not yet used
    uint64_t abortCount = 0;
    bool asyncStarted = false, asyncReady = false;
    std::vector<uint8_t> asyncFrame;
    uint32_t grabTimeout = 5000, continuousGrabbing = 0, acqInvalidTime = 0;
    uint64_t packets = 0;
    ImageCallback imageCallback = nullptr;
    void* imageUser = nullptr;
    // The virtual camera never disconnects, so disconnect is kept and never called.
    EventCallback exposureEnd = nullptr, grabError = nullptr, disconnect = nullptr;
    void* exposureEndUser = nullptr;
    void* grabErrorUser = nullptr;
    void* disconnectUser = nullptr;
    std::thread worker;
    bool stopWorker = false;

    int record(int rc) { if (rc != MCAM_ERR_SUCCESS) lastError = rc; return rc; }
};

std::mutex g_lock;
std::condition_variable g_changed;    // a trigger, an abort, a stop or a new frame
bool g_init = false;
std::vector<std::unique_ptr<Device>> g_devices;

Node* find(Device& d, const std::string& name) {
    for (Node& n : d.nodes)
        if (n.name == name) return &n;
    return nullptr;
}

Node makeInt(const char* name, int v, int min, int max, int inc, bool ro = false) {
    Node n{name, Kind::Int, ro};
    n.i = v; n.imin = min; n.imax = max; n.inc = inc;
    return n;
}

Node makeFloat(const char* name, double v, double min, double max) {
    Node n{name, Kind::Float};
    n.f = v; n.fmin = min; n.fmax = max;
    return n;
}

Node makeEnum(const char* name, std::vector<Entry> entries) {
    Node n{name, Kind::Enum};
    n.entries = std::move(entries);
    return n;
}

Node makeEnum(const char* name, std::initializer_list<const char*> names) {
    std::vector<Entry> entries;
    for (const char* s : names) entries.push_back({s, (int)entries.size()});
    return makeEnum(name, entries);
}

Node makeStr(const char* name, const std::string& v, bool ro, size_t max = 0) {
    Node n{name, Kind::Str, ro};
    n.s = v; n.smax = ro ? v.size() : max;
    return n;
}

Node makeBool(const char* name, const char* selector) {
    Node n{name, Kind::Bool};
    n.selector = selector;
    return n;
}

Node makeCmd(const char* name) { return Node{name, Kind::Cmd}; }

int bytesPerPixel(const std::string& format) {
    if (format == "Mono10" || format == "Mono12" || format == "YUV422Packed") return 2;
    if (format == "RGB8Packed" || format == "BGR8Packed") return 3;
    return 1;
}

const std::string& entryName(Device& d, const char* name) {
    Node* n = find(d, name);
    return n->entries[n->e].name;
}

int intValue(Device& d, const char* name) { return find(d, name)->i; }

// Keeps the nodes that follow others up to date: the ranges of the image area and PayloadSize.
void refresh(Device& d) {
    find(d, "Width")->imax = kWidthMax - intValue(d, "OffsetX");
    find(d, "OffsetX")->imax = kWidthMax - intValue(d, "Width");
    find(d, "Height")->imax = kHeightMax - intValue(d, "OffsetY");
    find(d, "OffsetY")->imax = kHeightMax - intValue(d, "Height");
    find(d, "PayloadSize")->i = intValue(d, "Width") * intValue(d, "Height") * bytesPerPixel(entryName(d, "PixelFormat"));
}

std::unique_ptr<Device> makeDevice(int index) {
    std::unique_ptr<Device> d(new Device);
    std::string number = std::to_string(index + 1);
    d->model = index == 0 ? "VFG40-M1280" : "VFG40-C1280";
    d->serial = "VF4000000" + number;
    d->version = "1.0." + number;
    d->mac = "00:1C:FA:40:00:0" + number;
    d->ip = "127.0.40." + number;
    d->nodes = {
        makeStr("DeviceVendorName", "Evnedor", true),
        makeStr("DeviceModelName", d->model, true),
        makeStr("DeviceID", d->serial, true),
        makeStr("DeviceVersion", d->version, true),
        makeStr("DeviceUserID", "VirtualCamera" + number, false, 16),
        makeInt("Width", kWidthMax, 16, kWidthMax, 16),
        makeInt("Height", kHeightMax, 2, kHeightMax, 2),
        makeInt("OffsetX", 0, 0, 0, 16),
        makeInt("OffsetY", 0, 0, 0, 2),
        makeInt("WidthMax", kWidthMax, kWidthMax, kWidthMax, 1, true),
        makeInt("HeightMax", kHeightMax, kHeightMax, kHeightMax, 1, true),
        makeEnum("PixelFormat", std::vector<Entry>{
            {"Mono8", 0x01080001}, {"Mono10", 0x01100003}, {"Mono12", 0x01100005},
            {"BayerRG8", 0x01080009}, {"BayerGR8", 0x01080008}, {"BayerGB8", 0x0108000A},
            {"BayerBG8", 0x0108000B}, {"YUV422Packed", 0x0210001F}, {"RGB8Packed", 0x02180014},
            {"BGR8Packed", 0x02180015}}),
        makeInt("PayloadSize", 0, 0, kWidthMax * kHeightMax * 3, 1, true),
        makeEnum("TestPattern", {"Off", "GreyHorizontalRamp", "GreyVerticalRamp"}),
        makeEnum("AcquisitionMode", {"Continuous", "SingleFrame", "MultiFrame"}),
        makeInt("AcquisitionFrameCount", 1, 1, 255, 1),
        makeEnum("TriggerSelector", {"FrameStart"}),
        makeEnum("TriggerMode", {"Off", "On"}),
        makeEnum("TriggerSource", {"Line1", "Software"}),
        makeEnum("TriggerActivation", {"RisingEdge", "FallingEdge", "LevelLow", "LevelHigh"}),
        makeCmd("TriggerSoftware"),
        makeFloat("ExposureTime", 10000, 10, 1000000),
        makeEnum("ExposureAuto", {"Off", "Once", "Continuous"}),
        makeInt("GainRaw", 0, 0, 255, 1),
        makeEnum("LineSelector", {"Line1", "Line2"}),
        makeBool("LineInverter", "LineSelector"),
        makeEnum("UserOutputSelector", {"UserOutput1"}),
        makeBool("UserOutputValue", "UserOutputSelector"),
        makeEnum("UserSetSelector", {"Default", "UserSet1", "UserSet2", "UserSet3"}),
        makeCmd("UserSetLoad"),
        makeCmd("UserSetSave"),
        makeInt("GevHeartbeatTimeout", 3000, 500, 60000, 1),
        makeInt("GevSCPSPacketSize", 1500, 576, 9000, 4),
        makeCmd("AcquisitionStart"),
        makeCmd("AcquisitionStop"),
    };
    for (Node& n : d->nodes)
        if (!n.selector.empty()) n.b.assign(find(*d, n.selector)->entries.size(), false);
    refresh(*d);
    d->userSets.assign(4, d->nodes);
    return d;
}

// Checks the system and the handle; a handle is the camera's index plus one.
int device(int handle, Device** d) {
    if (!g_init) return MCAM_ERR_NOT_INITIALIZED;
    if (handle < 1 || handle > (int)g_devices.size() || !g_devices[handle - 1]->open) return MCAM_ERR_INVALID_HANDLE;
    *d = g_devices[handle - 1].get();
    return MCAM_ERR_SUCCESS;
}

// Writes text and its NUL into a buffer whose size *pSize holds on entry.
int writeText(const std::string& text, char* buffer, uint32_t* pSize) {
    if (!pSize) return MCAM_ERR_INVALID_PARAMETER;
    uint32_t needed = (uint32_t)text.size() + 1;
    if (!buffer || *pSize < needed) {
        *pSize = needed;
        return MCAM_ERR_INVALID_BUFFER_SIZE;
    }
    std::memcpy(buffer, text.c_str(), needed);
    *pSize = needed;
    return MCAM_ERR_SUCCESS;
}

// Finds a node of the given kind, for reading, or for writing when write is set.
int node(Device& d, const char* name, Kind kind, bool write, Node** n) {
    if (!name) return MCAM_ERR_INVALID_PARAMETER;
    *n = find(d, name);
    if (!*n) return MCAM_ERR_INVALID_ADDRESS;
    if ((*n)->kind != kind) return MCAM_ERR_INVALID_PARAMETER;
    if (write && (*n)->readOnly) return MCAM_ERR_ACCESS_DENIED;
    return MCAM_ERR_SUCCESS;
}

size_t selected(Device& d, Node& n) { return n.selector.empty() ? 0 : find(d, n.selector.c_str())->e; }

const ErrorText& errorText(int code) {
    for (const ErrorText& t : kErrors)
        if (t.code == code) return t;
    return kErrors[1];
}

// ---- Acquisition ------------------------------------------------------------------------------

bool triggered(Device& d) { return entryName(d, "TriggerMode") == "On"; }

// The grey level of pixel (x, y) in the current test pattern, up to maxLevel.
int level(Device& d, int x, int y, int width, int height, int maxLevel) {
    const std::string& pattern = entryName(d, "TestPattern");
    if (pattern == "GreyHorizontalRamp") return x * maxLevel / std::max(width - 1, 1);
    if (pattern == "GreyVerticalRamp") return y * maxLevel / std::max(height - 1, 1);
    return (int)((x + y + d.frameNumber) % (uint32_t)(maxLevel + 1));
}

// Makes one frame in PixelFormat's layout, counts its packets and ends the acquisition when the
// mode's frames are done.
void makeFrame(Device& d, uint8_t* out) {
    int width = intValue(d, "Width"), height = intValue(d, "Height");
    const std::string& format = entryName(d, "PixelFormat");
    int wide = format == "Mono10" ? 1023 : format == "Mono12" ? 4095 : 0;
    for (int y = 0; y < height; y++) {
        for (int x = 0; x < width; x++) {
            size_t p = (size_t)y * width + x;
            if (wide) {
                int v = level(d, x, y, width, height, wide);
                out[p * 2] = (uint8_t)v;
                out[p * 2 + 1] = (uint8_t)(v >> 8);
                continue;
            }
            uint8_t v = (uint8_t)level(d, x, y, width, height, 255);
            if (format == "YUV422Packed") {            // UYVY: chroma on even bytes, neutral grey
                out[p * 2] = 128;
                out[p * 2 + 1] = v;
            } else if (format == "RGB8Packed" || format == "BGR8Packed") {
                out[p * 3] = out[p * 3 + 1] = out[p * 3 + 2] = v;
            } else {
                out[p] = v;
            }
        }
    }
    d.frameNumber++;
    int payload = intValue(d, "PayloadSize"), packetSize = intValue(d, "GevSCPSPacketSize");
    d.packets += (uint64_t)((payload + packetSize - 1) / packetSize);
    if (d.framesLeft > 0 && --d.framesLeft == 0) d.acquiring = false;
}

// Waits, holding lock, until a frame may be made: at once without triggering, else on a software
// trigger. Gives MCAM_ERR_TIMEOUT after timeout ms and MCAM_ERR_ABORT on DoAbortGrab or a stop.
int waitTrigger(Device& d, std::unique_lock<std::mutex>& lock, uint32_t timeout) {
    if (!triggered(d)) return MCAM_ERR_SUCCESS;
    uint64_t aborts = d.abortCount;
    bool ok = g_changed.wait_for(lock, std::chrono::milliseconds(timeout),
        [&] { return d.triggers > 0 || d.abortCount != aborts || d.stopWorker; });
    if (d.abortCount != aborts || d.stopWorker) return MCAM_ERR_ABORT;
    if (!ok) return MCAM_ERR_TIMEOUT;
    d.triggers--;
    return MCAM_ERR_SUCCESS;
}

// The worker of a device with an image callback: makes its frames and hands each on.
void deliver(Device* d) {
    std::unique_lock<std::mutex> lock(g_lock);
    std::vector<uint8_t> frame;
    while (d->acquiring && !d->stopWorker) {
        int rc = waitTrigger(*d, lock, d->grabTimeout);
        if (rc == MCAM_ERR_TIMEOUT) {
            EventCallback callback = d->grabError;
            void* user = d->grabErrorUser;
            lock.unlock();
            if (callback) callback(EVENT_GRAB_ERROR, user);
            lock.lock();
            continue;
        }
        if (rc != MCAM_ERR_SUCCESS) continue;
        frame.resize(intValue(*d, "PayloadSize"));
        makeFrame(*d, frame.data());
        auto exposure = std::chrono::microseconds((long long)find(*d, "ExposureTime")->f);
        EventCallback exposureEnd = d->exposureEnd;
        void* exposureUser = d->exposureEndUser;
        ImageCallback image = d->imageCallback;
        void* imageUser = d->imageUser;
        lock.unlock();
        if (exposureEnd) exposureEnd(EVENT_EXPOSURE_END, exposureUser);
        if (image) image(EVENT_NEW_IMAGE, frame.data(), imageUser);
        std::this_thread::sleep_for(std::max(exposure, std::chrono::microseconds(1000)));
        lock.lock();
    }
}

// Stops the worker and waits for it; the lock is let go meanwhile, so the worker can finish.
void joinWorker(Device& d, std::unique_lock<std::mutex>& lock) {
    if (!d.worker.joinable()) return;
    d.stopWorker = true;
    g_changed.notify_all();
    std::thread worker = std::move(d.worker);
    lock.unlock();
    if (worker.get_id() == std::this_thread::get_id()) worker.detach();   // stopped from a callback
    else worker.join();
    lock.lock();
    d.stopWorker = false;
}

void dropPending(Device& d) {
    d.triggers = 0;
    d.asyncStarted = d.asyncReady = false;
    d.abortCount++;
    g_changed.notify_all();
}

int acqStart(Device& d, std::unique_lock<std::mutex>& lock) {
    joinWorker(d, lock);
    const std::string& mode = entryName(d, "AcquisitionMode");
    d.framesLeft = mode == "SingleFrame" ? 1 : mode == "MultiFrame" ? intValue(d, "AcquisitionFrameCount") : -1;
    d.acquiring = true;
    if (d.imageCallback) d.worker = std::thread(deliver, &d);
    return MCAM_ERR_SUCCESS;
}

int acqStop(Device& d, std::unique_lock<std::mutex>& lock) {
    d.acquiring = false;
    dropPending(d);
    joinWorker(d, lock);
    return MCAM_ERR_SUCCESS;
}

void closeDevice(Device& d, std::unique_lock<std::mutex>& lock) {
    acqStop(d, lock);
    d.open = false;
}

// Makes the frame that GrabStartAsync asked for once it may be made.
void fillAsync(Device& d) {
    if (!d.asyncStarted || !d.acquiring || (triggered(d) && d.triggers == 0)) return;
    if (triggered(d)) d.triggers--;
    d.asyncFrame.resize(intValue(d, "PayloadSize"));
    makeFrame(d, d.asyncFrame.data());
    d.asyncStarted = false;
    d.asyncReady = true;
    g_changed.notify_all();
}

int command(Device& d, Node& n, std::unique_lock<std::mutex>& lock) {
    if (n.name == "AcquisitionStart") return acqStart(d, lock);
    if (n.name == "AcquisitionStop") return acqStop(d, lock);
    if (n.name == "TriggerSoftware") {
        if (entryName(d, "TriggerSource") == "Software" && d.acquiring) {
            d.triggers++;
            fillAsync(d);
            g_changed.notify_all();
        }
        return MCAM_ERR_SUCCESS;
    }
    size_t set = find(d, "UserSetSelector")->e;
    if (n.name == "UserSetSave") {
        if (set == 0) return MCAM_ERR_ACCESS_DENIED;
        d.userSets[set] = d.nodes;
        return MCAM_ERR_SUCCESS;
    }
    if (n.name == "UserSetLoad") {
        for (size_t i = 0; i < d.nodes.size(); i++)
            if (!d.nodes[i].readOnly && d.nodes[i].name != "UserSetSelector") d.nodes[i] = d.userSets[set][i];
        refresh(d);
    }
    return MCAM_ERR_SUCCESS;
}

int grab(Device& d, std::unique_lock<std::mutex>& lock, uint8_t* image, uint32_t size) {
    if (!d.acquiring) return MCAM_ERR_NOT_AVAILABLE;
    if (!image || size < (uint32_t)intValue(d, "PayloadSize")) return MCAM_ERR_INVALID_BUFFER_SIZE;
    int rc = waitTrigger(d, lock, d.grabTimeout);
    if (rc != MCAM_ERR_SUCCESS) return rc;
    makeFrame(d, image);
    return MCAM_ERR_SUCCESS;
}

int grabAsync(Device& d, std::unique_lock<std::mutex>& lock, uint8_t* image, uint32_t size, uint32_t maxDelay) {
    if (!d.asyncStarted && !d.asyncReady) return MCAM_ERR_NOT_AVAILABLE;
    uint64_t aborts = d.abortCount;
    bool ok = g_changed.wait_for(lock, std::chrono::milliseconds(maxDelay),
        [&] { return d.asyncReady || d.abortCount != aborts; });
    if (d.abortCount != aborts) return MCAM_ERR_ABORT;
    if (!ok) return MCAM_ERR_TIMEOUT;
    if (!image || size < d.asyncFrame.size()) return MCAM_ERR_INVALID_BUFFER_SIZE;
    std::memcpy(image, d.asyncFrame.data(), d.asyncFrame.size());
    d.asyncReady = false;
    return MCAM_ERR_SUCCESS;
}

int cvtColor(const uint8_t* src, uint8_t* dest, int width, int height, int code) {
    if (!g_init) return MCAM_ERR_NOT_INITIALIZED;
    int type;
    switch (code) {
        case cv::COLOR_BayerBG2BGR: case cv::COLOR_BayerGB2BGR: case cv::COLOR_BayerRG2BGR: case cv::COLOR_BayerGR2BGR:
            type = CV_8UC1; break;
        case cv::COLOR_YUV2RGB_UYVY: case cv::COLOR_YUV2BGR_UYVY: case cv::COLOR_YUV2RGB_YVYU:
        case cv::COLOR_YUV2BGR_YVYU: case cv::COLOR_YUV2RGB_YUYV: case cv::COLOR_YUV2BGR_YUYV:
            type = CV_8UC2; break;
        case cv::COLOR_BGR2RGB:
            type = CV_8UC3; break;
        default:
            return MCAM_ERR_INVALID_PARAMETER;
    }
    if (!src || !dest || width <= 0 || height <= 0) return MCAM_ERR_INVALID_PARAMETER;
    try {
        cv::Mat in(height, width, type, (void*)src), out(height, width, CV_8UC3, dest);
        cv::cvtColor(in, out, code);
        if (out.data != dest) return MCAM_ERR_INVALID_PARAMETER;
    } catch (const cv::Exception&) {
        return MCAM_ERR_INVALID_PARAMETER;
    }
    return MCAM_ERR_SUCCESS;
}

}  // namespace

// Every export that takes a handle opens with this: it locks the runtime, checks the handle and
// leaves the device in d, whose record() then keeps the code of a failed call.
#define DEVICE_CALL(handle)                                  \
    std::unique_lock<std::mutex> lock(g_lock);               \
    Device* d = nullptr;                                     \
    if (int rc = device(handle, &d)) return rc

// ---- System and devices -----------------------------------------------------------------------

EXPORT int ST_InitSystem() {
    std::lock_guard<std::mutex> lock(g_lock);
    g_init = true;
    return MCAM_ERR_SUCCESS;
}

EXPORT int ST_FreeSystem() {
    std::unique_lock<std::mutex> lock(g_lock);
    if (!g_init) return MCAM_ERR_NOT_INITIALIZED;
    for (auto& d : g_devices)
        if (d->open) closeDevice(*d, lock);
    g_devices.clear();
    g_init = false;
    return MCAM_ERR_SUCCESS;
}

EXPORT int ST_IsInitSystem(int* pFlag) {
    std::lock_guard<std::mutex> lock(g_lock);
    if (!pFlag) return MCAM_ERR_INVALID_PARAMETER;
    *pFlag = g_init;
    return MCAM_ERR_SUCCESS;
}

EXPORT int ST_UpdateDevice() {
    std::lock_guard<std::mutex> lock(g_lock);
    if (!g_init) return MCAM_ERR_NOT_INITIALIZED;
    while (g_devices.size() < 2) g_devices.push_back(makeDevice((int)g_devices.size()));
    return MCAM_ERR_SUCCESS;
}

EXPORT int ST_GetAvailableCameraNum(uint32_t* pNum) {
    std::lock_guard<std::mutex> lock(g_lock);
    if (!g_init) return MCAM_ERR_NOT_INITIALIZED;
    if (!pNum) return MCAM_ERR_INVALID_PARAMETER;
    *pNum = (uint32_t)g_devices.size();
    return MCAM_ERR_SUCCESS;
}

EXPORT int ST_GetEnumDeviceID(uint32_t index, char* pDeviceID, uint32_t* pSize) {
    std::lock_guard<std::mutex> lock(g_lock);
    if (!g_init) return MCAM_ERR_NOT_INITIALIZED;
    if (index >= g_devices.size()) return MCAM_ERR_INVALID_ID;
    return writeText(g_devices[index]->serial, pDeviceID, pSize);
}

EXPORT int ST_GetEnumDeviceInfo(uint32_t index, int cmd, char* pInfo, uint32_t* pSize) {
    std::lock_guard<std::mutex> lock(g_lock);
    if (!g_init) return MCAM_ERR_NOT_INITIALIZED;
    if (index >= g_devices.size()) return MCAM_ERR_INVALID_ID;
    Device& d = *g_devices[index];
    switch (cmd) {
        case 10000: return writeText(find(d, "DeviceUserID")->s, pInfo, pSize);
        case 10001: return writeText(d.model, pInfo, pSize);
        case 10002: return writeText(d.serial, pInfo, pSize);
        case 10003: return writeText(d.version, pInfo, pSize);
        case 10004: return writeText(d.mac, pInfo, pSize);
        case 10005: return writeText(d.ip, pInfo, pSize);
        default: return MCAM_ERR_INVALID_PARAMETER;
    }
}

EXPORT int ST_OpenDevice(uint32_t index, int* hDevice, int isDetailedLog) {
    std::lock_guard<std::mutex> lock(g_lock);
    if (!g_init) return MCAM_ERR_NOT_INITIALIZED;
    if (index >= g_devices.size()) return MCAM_ERR_INVALID_ID;
    if (!hDevice) return MCAM_ERR_INVALID_PARAMETER;
    Device& d = *g_devices[index];
    if (d.open) return MCAM_ERR_RESOURCE_IN_USE;
    d.open = true;
    d.detailedLog = isDetailedLog != 0;
    d.lastError = MCAM_ERR_SUCCESS;
    d.packets = 0;
    *hDevice = (int)index + 1;
    return MCAM_ERR_SUCCESS;
}

EXPORT int ST_IsOpenDevice(int hDevice, int* pFlag) {
    std::lock_guard<std::mutex> lock(g_lock);
    if (!g_init) return MCAM_ERR_NOT_INITIALIZED;
    if (hDevice < 1 || hDevice > (int)g_devices.size()) return MCAM_ERR_INVALID_HANDLE;
    if (!pFlag) return MCAM_ERR_INVALID_PARAMETER;
    *pFlag = g_devices[hDevice - 1]->open;
    return MCAM_ERR_SUCCESS;
}

EXPORT int ST_CloseDevice(int hDevice) {
    DEVICE_CALL(hDevice);
    closeDevice(*d, lock);
    return MCAM_ERR_SUCCESS;
}

EXPORT int ST_SetDetailedLog(int hDevice, int bFlag) {
    DEVICE_CALL(hDevice);
    d->detailedLog = bFlag != 0;
    return MCAM_ERR_SUCCESS;
}

EXPORT int ST_GetDetailedLog(int hDevice, int* pFlag) {
    DEVICE_CALL(hDevice);
    if (!pFlag) return d->record(MCAM_ERR_INVALID_PARAMETER);
    *pFlag = d->detailedLog;
    return MCAM_ERR_SUCCESS;
}

EXPORT int ST_GetLastError(int hDevice, char* ErrorString) {
    DEVICE_CALL(hDevice);
    if (!ErrorString) return MCAM_ERR_INVALID_PARAMETER;
    std::strcpy(ErrorString, errorText(d->lastError).name);
    return MCAM_ERR_SUCCESS;
}

EXPORT int ST_GetLastErrorDescription(int hDevice, char* DescriptionString) {
    DEVICE_CALL(hDevice);
    if (!DescriptionString) return MCAM_ERR_INVALID_PARAMETER;
    std::strcpy(DescriptionString, errorText(d->lastError).text);
    return MCAM_ERR_SUCCESS;
}

// ---- Feature nodes ----------------------------------------------------------------------------

EXPORT int ST_SetIntReg(int hDevice, const char* NodeName, int Val) {
    DEVICE_CALL(hDevice);
    Node* n;
    if (int rc = node(*d, NodeName, Kind::Int, true, &n)) return d->record(rc);
    if (Val < n->imin || Val > n->imax || (Val - n->imin) % n->inc != 0) return d->record(MCAM_ERR_INVALID_PARAMETER);
    n->i = Val;
    refresh(*d);
    return MCAM_ERR_SUCCESS;
}

EXPORT int ST_GetIntReg(int hDevice, const char* NodeName, int* pVal) {
    DEVICE_CALL(hDevice);
    Node* n;
    if (int rc = node(*d, NodeName, Kind::Int, false, &n)) return d->record(rc);
    if (!pVal) return d->record(MCAM_ERR_INVALID_PARAMETER);
    *pVal = n->i;
    return MCAM_ERR_SUCCESS;
}

EXPORT int ST_GetIntRegRange(int hDevice, const char* NodeName, int* pMin, int* pMax, int* pInc) {
    DEVICE_CALL(hDevice);
    Node* n;
    if (int rc = node(*d, NodeName, Kind::Int, false, &n)) return d->record(rc);
    if (!pMin || !pMax || !pInc) return d->record(MCAM_ERR_INVALID_PARAMETER);
    *pMin = n->imin;
    *pMax = n->imax;
    *pInc = n->inc;
    return MCAM_ERR_SUCCESS;
}

EXPORT int ST_SetFloatReg(int hDevice, const char* NodeName, double fVal) {
    DEVICE_CALL(hDevice);
    Node* n;
    if (int rc = node(*d, NodeName, Kind::Float, true, &n)) return d->record(rc);
    if (!(fVal >= n->fmin && fVal <= n->fmax)) return d->record(MCAM_ERR_INVALID_PARAMETER);
    n->f = fVal;
    return MCAM_ERR_SUCCESS;
}

EXPORT int ST_GetFloatReg(int hDevice, const char* NodeName, double* pFval) {
    DEVICE_CALL(hDevice);
    Node* n;
    if (int rc = node(*d, NodeName, Kind::Float, false, &n)) return d->record(rc);
    if (!pFval) return d->record(MCAM_ERR_INVALID_PARAMETER);
    *pFval = n->f;
    return MCAM_ERR_SUCCESS;
}

EXPORT int ST_GetFloatRegRange(int hDevice, const char* NodeName, double* pMin, double* pMax) {
    DEVICE_CALL(hDevice);
    Node* n;
    if (int rc = node(*d, NodeName, Kind::Float, false, &n)) return d->record(rc);
    if (!pMin || !pMax) return d->record(MCAM_ERR_INVALID_PARAMETER);
    *pMin = n->fmin;
    *pMax = n->fmax;
    return MCAM_ERR_SUCCESS;
}

EXPORT int ST_SetBoolReg(int hDevice, const char* NodeName, int bVal) {
    DEVICE_CALL(hDevice);
    Node* n;
    if (int rc = node(*d, NodeName, Kind::Bool, true, &n)) return d->record(rc);
    n->b[selected(*d, *n)] = bVal != 0;
    return MCAM_ERR_SUCCESS;
}

EXPORT int ST_GetBoolReg(int hDevice, const char* NodeName, int* pBval) {
    DEVICE_CALL(hDevice);
    Node* n;
    if (int rc = node(*d, NodeName, Kind::Bool, false, &n)) return d->record(rc);
    if (!pBval) return d->record(MCAM_ERR_INVALID_PARAMETER);
    *pBval = n->b[selected(*d, *n)];
    return MCAM_ERR_SUCCESS;
}

EXPORT int ST_SetEnumReg(int hDevice, const char* NodeName, const char* val) {
    DEVICE_CALL(hDevice);
    Node* n;
    if (int rc = node(*d, NodeName, Kind::Enum, true, &n)) return d->record(rc);
    for (size_t i = 0; val && i < n->entries.size(); i++) {
        if (n->entries[i].name == val) {
            n->e = i;
            refresh(*d);
            return MCAM_ERR_SUCCESS;
        }
    }
    return d->record(MCAM_ERR_INVALID_PARAMETER);
}

EXPORT int ST_GetEnumReg(int hDevice, const char* NodeName, char* pInfo, uint32_t* pSize) {
    DEVICE_CALL(hDevice);
    Node* n;
    if (int rc = node(*d, NodeName, Kind::Enum, false, &n)) return d->record(rc);
    return d->record(writeText(n->entries[n->e].name, pInfo, pSize));
}

EXPORT int ST_GetEnumEntrySize(int hDevice, const char* NodeName, int* pVal) {
    DEVICE_CALL(hDevice);
    Node* n;
    if (int rc = node(*d, NodeName, Kind::Enum, false, &n)) return d->record(rc);
    if (!pVal) return d->record(MCAM_ERR_INVALID_PARAMETER);
    *pVal = (int)n->entries.size();
    return MCAM_ERR_SUCCESS;
}

EXPORT int ST_GetEnumEntryIntValue(int hDevice, const char* NodeName, int nEntryIdx, int* pVal) {
    DEVICE_CALL(hDevice);
    Node* n;
    if (int rc = node(*d, NodeName, Kind::Enum, false, &n)) return d->record(rc);
    if (!pVal || nEntryIdx < 0 || nEntryIdx >= (int)n->entries.size()) return d->record(MCAM_ERR_INVALID_PARAMETER);
    *pVal = n->entries[nEntryIdx].value;
    return MCAM_ERR_SUCCESS;
}

EXPORT int ST_GetEnumEntryValue(int hDevice, const char* NodeName, int nEntryIdx, char* pInfo, uint32_t* pSize) {
    DEVICE_CALL(hDevice);
    Node* n;
    if (int rc = node(*d, NodeName, Kind::Enum, false, &n)) return d->record(rc);
    if (nEntryIdx < 0 || nEntryIdx >= (int)n->entries.size()) return d->record(MCAM_ERR_INVALID_PARAMETER);
    return d->record(writeText(n->entries[nEntryIdx].name, pInfo, pSize));
}

EXPORT int ST_SetStrReg(int hDevice, const char* NodeName, const char* val) {
    DEVICE_CALL(hDevice);
    Node* n;
    if (int rc = node(*d, NodeName, Kind::Str, true, &n)) return d->record(rc);
    if (!val || std::strlen(val) > n->smax) return d->record(MCAM_ERR_INVALID_PARAMETER);
    n->s = val;
    return MCAM_ERR_SUCCESS;
}

EXPORT int ST_GetStrReg(int hDevice, const char* NodeName, char* pInfo, uint32_t* pSize) {
    DEVICE_CALL(hDevice);
    Node* n;
    if (int rc = node(*d, NodeName, Kind::Str, false, &n)) return d->record(rc);
    return d->record(writeText(n->s, pInfo, pSize));
}

EXPORT int ST_SetCmdReg(int hDevice, const char* NodeName) {
    DEVICE_CALL(hDevice);
    Node* n;
    if (int rc = node(*d, NodeName, Kind::Cmd, false, &n)) return d->record(rc);
    return d->record(command(*d, *n, lock));
}

// ---- Device memory ----------------------------------------------------------------------------

EXPORT int ST_ReadParam(int hDevice, uint8_t* pBuffer, int64_t nAddress, int64_t nLength) {
    DEVICE_CALL(hDevice);
    if (nAddress < 0 || nLength < 0 || nAddress + nLength > kMemorySize) return d->record(MCAM_ERR_INVALID_ADDRESS);
    if (!pBuffer) return d->record(MCAM_ERR_INVALID_PARAMETER);
    std::memcpy(pBuffer, d->memory.data() + nAddress, (size_t)nLength);
    return MCAM_ERR_SUCCESS;
}

EXPORT int ST_WriteParam(int hDevice, const uint8_t* pBuffer, int64_t nAddress, int64_t nLength) {
    DEVICE_CALL(hDevice);
    if (nAddress < 0 || nLength < 0 || nAddress + nLength > kMemorySize) return d->record(MCAM_ERR_INVALID_ADDRESS);
    if (!pBuffer) return d->record(MCAM_ERR_INVALID_PARAMETER);
    std::memcpy(d->memory.data() + nAddress, pBuffer, (size_t)nLength);
    return MCAM_ERR_SUCCESS;
}

// ---- Acquisition and grabbing -----------------------------------------------------------------

EXPORT int ST_AcqStart(int hDevice) {
    DEVICE_CALL(hDevice);
    return acqStart(*d, lock);
}

EXPORT int ST_AcqStop(int hDevice) {
    DEVICE_CALL(hDevice);
    return acqStop(*d, lock);
}

EXPORT int ST_DoAbortGrab(int hDevice) {
    DEVICE_CALL(hDevice);
    dropPending(*d);
    return MCAM_ERR_SUCCESS;
}

EXPORT int ST_SetAcqInvalidTime(int hDevice, uint32_t nTime) {
    DEVICE_CALL(hDevice);
    d->acqInvalidTime = nTime;
    return MCAM_ERR_SUCCESS;
}

EXPORT int ST_GetAcqInvalidTime(int hDevice, uint32_t* pTime) {
    DEVICE_CALL(hDevice);
    if (!pTime) return d->record(MCAM_ERR_INVALID_PARAMETER);
    *pTime = d->acqInvalidTime;
    return MCAM_ERR_SUCCESS;
}

EXPORT int ST_SetContinuousGrabbing(int hDevice, uint32_t nFlag) {
    DEVICE_CALL(hDevice);
    if (nFlag > 1) return d->record(MCAM_ERR_INVALID_PARAMETER);
    d->continuousGrabbing = nFlag;
    return MCAM_ERR_SUCCESS;
}

EXPORT int ST_GetContinuousGrabbing(int hDevice, uint32_t* pFlag) {
    DEVICE_CALL(hDevice);
    if (!pFlag) return d->record(MCAM_ERR_INVALID_PARAMETER);
    *pFlag = d->continuousGrabbing;
    return MCAM_ERR_SUCCESS;
}

EXPORT int ST_SetGrabTimeout(int hDevice, uint32_t nTimeout) {
    DEVICE_CALL(hDevice);
    d->grabTimeout = nTimeout;
    return MCAM_ERR_SUCCESS;
}

EXPORT int ST_GetGrabTimeout(int hDevice, uint32_t* pTimeout) {
    DEVICE_CALL(hDevice);
    if (!pTimeout) return d->record(MCAM_ERR_INVALID_PARAMETER);
    *pTimeout = d->grabTimeout;
    return MCAM_ERR_SUCCESS;
}

EXPORT int ST_GrabImage(int hDevice, uint8_t* pImage, uint32_t nBuffsize) {
    DEVICE_CALL(hDevice);
    return d->record(grab(*d, lock, pImage, nBuffsize));
}

EXPORT int ST_GrabStartAsync(int hDevice, uint32_t nMaxDelay) {
    DEVICE_CALL(hDevice);
    (void)nMaxDelay;
    if (!d->acquiring) return d->record(MCAM_ERR_NOT_AVAILABLE);
    d->asyncStarted = true;
    d->asyncReady = false;
    fillAsync(*d);
    return MCAM_ERR_SUCCESS;
}

EXPORT int ST_GetImageAvailable(int hDevice, uint32_t* pFlag) {
    DEVICE_CALL(hDevice);
    if (!pFlag) return d->record(MCAM_ERR_INVALID_PARAMETER);
    *pFlag = d->asyncReady ? 1 : 0;
    return MCAM_ERR_SUCCESS;
}

EXPORT int ST_GrabImageAsync(int hDevice, uint8_t* pImage, uint32_t nBuffsize, uint32_t nMaxDelay) {
    DEVICE_CALL(hDevice);
    return d->record(grabAsync(*d, lock, pImage, nBuffsize, nMaxDelay));
}

EXPORT int ST_GetTotalPacketCount(int hDevice, uint64_t* pTotal, uint64_t* pLost) {
    DEVICE_CALL(hDevice);
    if (!pTotal || !pLost) return d->record(MCAM_ERR_INVALID_PARAMETER);
    *pTotal = d->packets;
    *pLost = 0;
    return MCAM_ERR_SUCCESS;
}

// ---- Callbacks --------------------------------------------------------------------------------

EXPORT int ST_SetCallbackFunction(int hDevice, int nEventID, ImageCallback callback, void* pUserData) {
    DEVICE_CALL(hDevice);
    if (nEventID != EVENT_NEW_IMAGE) return d->record(MCAM_ERR_INVALID_PARAMETER);
    d->imageCallback = callback;
    d->imageUser = pUserData;
    if (callback && d->acquiring && !d->worker.joinable()) d->worker = std::thread(deliver, d);
    return MCAM_ERR_SUCCESS;
}

EXPORT int ST_SetEventCallbackFunction(int hDevice, int nEventID, EventCallback callback, void* pUserData) {
    DEVICE_CALL(hDevice);
    switch (nEventID) {
        case EVENT_EXPOSURE_END: d->exposureEnd = callback; d->exposureEndUser = pUserData; break;
        case EVENT_GRAB_ERROR: d->grabError = callback; d->grabErrorUser = pUserData; break;
        case EVENT_DEVICE_DISCONNECT: d->disconnect = callback; d->disconnectUser = pUserData; break;
        default: return d->record(MCAM_ERR_INVALID_PARAMETER);
    }
    return MCAM_ERR_SUCCESS;
}

// ---- Colour conversion ------------------------------------------------------------------------

EXPORT int ST_CvtColor(const uint8_t* pSrc, uint8_t* pDest, int nWidth, int nHeight, int nCode) {
    std::lock_guard<std::mutex> lock(g_lock);
    return cvtColor(pSrc, pDest, nWidth, nHeight, nCode);
}
