/* Stand-in for the engine's OpenSL ES audio library (OpenSLAndroid): this machine has no OpenSL ES,
 * so its players make no sound. A playing player still takes a buffer for the time its samples
 * last, then reports it finished, so voices are fed and end at their own pace.
 * Built by .ci/run into bin/libOpenSLAndroid.so. */
#include <pthread.h>
#include <stdlib.h>
#include <time.h>

enum { SUCCESS = 0, PARAMETER_INVALID = 2, MEMORY_FAILURE = 3 };
enum { STOPPED = 1, PAUSED = 2, PLAYING = 3 };
enum { BUFFER_FINISH = 4, BUFFER_OK = 5 };

typedef struct {
	pthread_mutex_t lock;
	int state;
	double bytes_per_second;
	int has_buffer;
	double buffer_seconds;
	double played_seconds;
	double since;
	short volume;
	short stereo_position;
} player_t;

static double now(void)
{
	struct timespec ts;
	clock_gettime(CLOCK_MONOTONIC, &ts);
	return ts.tv_sec + ts.tv_nsec / 1e9;
}

/* Adds the time played since the last look; called with the lock held. */
static void advance(player_t *p)
{
	double t = now();
	if (p->state == PLAYING)
		p->played_seconds += t - p->since;
	p->since = t;
}

int CreateEngine(void **engine)
{
	*engine = malloc(1);
	return *engine ? SUCCESS : MEMORY_FAILURE;
}

void EngineDone(void *engine)
{
	free(engine);
}

int CreatePlayer(void *engine, void **player, int channels, int bits_per_sample, int sample_rate_millihertz)
{
	player_t *p;
	*player = NULL;
	if (engine == NULL || channels <= 0 || bits_per_sample <= 0 || sample_rate_millihertz <= 0)
		return PARAMETER_INVALID;
	p = calloc(1, sizeof(player_t));
	if (p == NULL)
		return MEMORY_FAILURE;
	pthread_mutex_init(&p->lock, NULL);
	p->state = STOPPED;
	p->bytes_per_second = channels * (bits_per_sample / 8.0) * (sample_rate_millihertz / 1000.0);
	*player = p;
	return SUCCESS;
}

void PlayerDone(void *player)
{
	player_t *p = player;
	pthread_mutex_destroy(&p->lock);
	free(p);
}

static int set_state(player_t *p, int state)
{
	pthread_mutex_lock(&p->lock);
	advance(p);
	p->state = state;
	if (state == STOPPED) {
		p->has_buffer = 0;
		p->played_seconds = 0;
	}
	pthread_mutex_unlock(&p->lock);
	return SUCCESS;
}

int Play(void *player) { return set_state(player, PLAYING); }
int Pause(void *player) { return set_state(player, PAUSED); }
int Stop(void *player) { return set_state(player, STOPPED); }

int GetPlayerState(void *player, int *state)
{
	player_t *p = player;
	pthread_mutex_lock(&p->lock);
	*state = p->state;
	pthread_mutex_unlock(&p->lock);
	return SUCCESS;
}

int GetBufferState(void *player, int *state)
{
	player_t *p = player;
	pthread_mutex_lock(&p->lock);
	advance(p);
	*state = p->has_buffer && p->played_seconds >= p->buffer_seconds ? BUFFER_FINISH : BUFFER_OK;
	pthread_mutex_unlock(&p->lock);
	return SUCCESS;
}

int SetVolume(void *player, short level)
{
	((player_t *)player)->volume = level;
	return SUCCESS;
}

int SetStereoPosition(void *player, short stereo_position)
{
	((player_t *)player)->stereo_position = stereo_position;
	return SUCCESS;
}

int SetBuffer(void *player, void *buffer, int size)
{
	player_t *p = player;
	if (buffer == NULL || size < 0)
		return PARAMETER_INVALID;
	pthread_mutex_lock(&p->lock);
	advance(p);
	p->has_buffer = 1;
	p->buffer_seconds = size / p->bytes_per_second;
	p->played_seconds = 0;
	pthread_mutex_unlock(&p->lock);
	return SUCCESS;
}

/* Completion is polled through GetBufferState, so no callback is ever called. */
int RegisterCallback(void *player, void (*callback)(void *, void *), void *instance)
{
	return SUCCESS;
}

int ClearQueue(void *player)
{
	player_t *p = player;
	pthread_mutex_lock(&p->lock);
	p->has_buffer = 0;
	p->played_seconds = 0;
	pthread_mutex_unlock(&p->lock);
	return SUCCESS;
}

int RegisterFinishBufferCallback(void *player)
{
	return SUCCESS;
}
