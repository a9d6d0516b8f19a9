test: stubs/libole32.so
	LD_LIBRARY_PATH=$(CURDIR)/stubs xvfb-run -a dotnet test tests

example: stubs/libole32.so
	dotnet build example
	LD_LIBRARY_PATH=$(CURDIR)/stubs xvfb-run -a sh -c 'xmessage -title Target -geometry +100+100 "drop here" & \
	until xwininfo -name Target 2>/dev/null | grep -q IsViewable; do sleep 0.1; done; \
	echo "xmessage pid $$!"; mono example/bin/Debug/net48/Example.exe 110 110; kill $$!'

stubs/libole32.so: stubs/ole32.c
	gcc -shared -fPIC -o $@ $< -lX11 -lXRes

.PHONY: test example
