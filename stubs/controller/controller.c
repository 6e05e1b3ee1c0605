/*
 * Stand-in for the native JPEG 2000 display engine (controller.dll): not the engine itself.
 * It keeps the exception callback that JuGeMuViewer registers and hands it the messages of
 * decoding errors that the managed part of the stand-in reports.
 */
typedef int (*EXCEPTIONCB)(const char *message);

static EXCEPTIONCB exception_function = 0;

void setExceptionFunction(EXCEPTIONCB cb)
{
    exception_function = cb;
}

/* Hands a message to the registered callback; answers 0 when none is registered. */
int raiseException(const char *message)
{
    return exception_function ? exception_function(message) : 0;
}
