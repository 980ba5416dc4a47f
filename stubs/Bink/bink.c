/* Stand-in for the Bink video library (BinkAndroid): this machine has no Bink decoder, so every
 * open fails and BinkGetError tells why; the engine's decoder providers then answer no decoder,
 * and video nodes show no frames. Built by .ci/run into bin/libBinkAndroid.so. */
#include <stddef.h>

void *BinkOpenWithOptions(void *key, void *options, unsigned int flags)
{
	return NULL;
}

const char *BinkGetError(void)
{
	return "no Bink video decoder on this machine";
}

/* There is no sound system to route movie audio through: opening it fails, and setting it is
 * accepted with nothing to set. */
int BinkOpenRADSS2(int param1, int param2)
{
	return 0;
}

int BinkSetSoundSystem2(void *open_function, int param1, int param2)
{
	return 0;
}
